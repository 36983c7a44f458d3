using UnityEngine;

// Plays the animations of the player's arms and shows the pickup indicator
public class PlayerAnimationManager : MonoBehaviour {
	
	// The clip names are the names of the members
	public enum PlayerAnimation {
		Death,
		TakeDamage,
		Gasmask,
		PickupSwipe,
		Shoot,
		PutAwayRifle,
		PrepareFlare,
		Reload,
		ReactToEnvironment
	}
	
	public Animation armsAnimation;
	public GameObject pickupIndicator;
	
	private Pickup mPickup;
	private bool mIndicating;
	
	void Start () {
		mPickup = GetComponent<Pickup>();
		
		mIndicating = false;
		if(pickupIndicator != null)
			pickupIndicator.SetActiveRecursively(false);
	}
	
	void Update () {
		// The indicator follows the pickup ray
		if(mPickup != null && pickupIndicator != null && mPickup.indicatePickup != mIndicating) {
			mIndicating = mPickup.indicatePickup;
			pickupIndicator.SetActiveRecursively(mIndicating);
		}
	}
	
	public void PlayAnimation(PlayerAnimation anim, float speed) {
		string clipName = anim.ToString();
		AnimationState state = armsAnimation[clipName];
		
		state.speed = speed;
		state.time = 0;
		armsAnimation.Play(clipName);
	}
	
	// speed is negative, the clip plays from its end
	public void PlayBackwardsAnimation(PlayerAnimation anim, float speed) {
		string clipName = anim.ToString();
		AnimationState state = armsAnimation[clipName];
		
		state.speed = speed;
		state.time = state.length;
		armsAnimation.Play(clipName);
	}
	
	public AnimationState GetAnimationState(PlayerAnimation anim) {
		return armsAnimation[anim.ToString()];
	}
	
	public void RewindPickupIndicator() {
		if(pickupIndicator != null && pickupIndicator.animation != null)
			pickupIndicator.animation.Rewind();
	}
}
