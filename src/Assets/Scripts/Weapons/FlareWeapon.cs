using UnityEngine;

public class FlareWeapon : MonoBehaviour {
	
	// Sound clips
	public AudioSource selectAudioSource;
	public AudioSource throwAudioSource;
	
	public AudioClip select;
	public AudioClip throwFlare;
	
	// Variables for ammo handling
	public int maxFlareAmmo;
	public int currentFlareAmmo = 0;
	
	// The lit flare (a FlareItem) and how far in front of the player it lands
	public GameObject flarePrefab;
	public float throwDistance;
	
	// Private variables
	private GameObject mPlayerGO;
	private Player mPlayer;
	private PlayerAnimationManager mPlayerAnimationManager;
	private WeaponSelect mWeapon;
	
	private void Start() {
		mPlayerGO = GameObject.FindGameObjectWithTag("Player");
		mPlayer = mPlayerGO.GetComponent<Player>();
		mPlayerAnimationManager = mPlayerGO.GetComponent<PlayerAnimationManager>();
		mWeapon = transform.parent.GetComponent<WeaponSelect>();
	}
	
	private void Update() {
		if(Input.GetButtonDown("Fire1") && !mPlayer.ControlsDisabled && !mWeapon.ChangingWeapon && currentFlareAmmo > 0) {
			ThrowFlare();
		}
	}
	
	public void WeaponSelected(bool playAudio) {
		if(playAudio) {
			selectAudioSource.PlayOneShot(select);
		}
		mWeapon.flareGameObject.SetActiveRecursively(true);
		mPlayerAnimationManager.PlayAnimation(PlayerAnimationManager.PlayerAnimation.PrepareFlare, 1);
		Invoke("DoneWithWeaponChange", mPlayerAnimationManager.GetAnimationState(PlayerAnimationManager.PlayerAnimation.PrepareFlare).length);
	}
	
	private void DoneWithWeaponChange() {
		// Setting this back to false tells the weapon switching script that we are done.
		mWeapon.ChangingWeapon = false;
	}
	
	private void ThrowFlare() {
		GameObject flare = Instantiate(flarePrefab, transform.position + transform.forward * throwDistance, transform.rotation) as GameObject;
		flare.layer = LayerMask.NameToLayer("ThrownItem");
		
		currentFlareAmmo--;
		throwAudioSource.PlayOneShot(throwFlare);
		
		// Nothing left to throw
		if(currentFlareAmmo <= 0) {
			mWeapon.SwitchWeapon(WeaponSelect.weapon.Empty, false);
		}
	}
	
	public void PickupFlare() {
		if(currentFlareAmmo < maxFlareAmmo) {
			currentFlareAmmo++;
		}
	}
	
	public bool IsFlareAmmoFull() {
		return currentFlareAmmo >= maxFlareAmmo;
	}
}
