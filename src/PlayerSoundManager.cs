/*
 * Plays the player's sounds on four audio sources. Footsteps are timed from how far the character
 * controller moves horizontally, and heavy breathing loops until it is ended or the player dies.
 * The other public methods hand a clip or a clip array to helpers inherited from
 * AbstractSoundManager, with voice sounds sharing one source and item sounds another.
 */
using UnityEngine;

// The sounds the player makes: steps, breathing, voice and handling items
public class PlayerSoundManager : AbstractSoundManager {
	
	public AudioSource stepAudioSource;
	public AudioSource breathingAudioSource;
	public AudioSource voiceAudioSource;
	public AudioSource itemAudioSource;
	
	public AudioClip[] stepSounds;
	public AudioClip[] stepWaterSounds;
	public AudioClip[] damageSounds;
	public AudioClip[] gasCoughSounds;
	public AudioClip[] pianoSounds;
	
	public AudioClip dinoDeathSound;
	public AudioClip gasDeathSound;
	public AudioClip heavyBreathingSound;
	public AudioClip equipGasmaskSound;
	public AudioClip unequipGasmaskSound;
	public AudioClip failToPickupSound;
	public AudioClip pickupFlareSound;
	public AudioClip pickupBulletSound;
	public AudioClip pickupGasmaskSound;
	public AudioClip pickupRifleSound;
	public AudioClip pickupFleshSound;
	public AudioClip pickupLetterSound;
	
	// Distance walked between two steps
	public float stepDistance;
	
	private CharacterController mController;
	private float mDistanceWalked;
	
	public bool WalkInWater { get; set; }
	
	void Start () {
		WalkInWater = false;
		mController = GetComponent<CharacterController>();
		mDistanceWalked = 0;
	}
	
	void Update () {
		// Footsteps from the distance walked in the XZ plane (the controller's own movement, not a teleport)
		Vector3 moved = mController.velocity * Time.deltaTime;
		// Dropping y keeps vertical motion out of the step count: a velocity of (3, 1, 4) over a
		// 0.1 s frame adds 0.5 rather than about 0.51.
		moved.y = 0;
		mDistanceWalked += moved.magnitude;
		
		// A stepDistance of zero or less turns footsteps off, and resetting to zero throws away
		// the overshoot: with stepDistance 1 and frames adding 0.6, a step plays at 1.2 and the
		// count starts again from zero.
		if(stepDistance > 0 && mDistanceWalked >= stepDistance) {
			mDistanceWalked = 0;
			
			if(WalkInWater)
				playRandomSoundOnSource(stepAudioSource, stepWaterSounds);
			else
				playRandomSoundOnSource(stepAudioSource, stepSounds);
		}
	}
	
	public void Death(Player.damageType dmgType) {
		// The breathing loop is stopped first so it does not carry on under the death cry.
		stopSoundFromSource(breathingAudioSource);
		
		if(dmgType == Player.damageType.Gas)
			playSpecificSoundOnSource(voiceAudioSource, gasDeathSound);
		else
			playSpecificSoundOnSource(voiceAudioSource, dinoDeathSound);
	}
	
	public void TakeDamage() {
		playRandomSoundOnSource(voiceAudioSource, damageSounds);
	}
	
	public void InitiateHeavyBreathing() {
		// Nothing starts when the base class's checks reject the source or the clip.
		if(!testAudioSource(breathingAudioSource) || !testAudioClip(heavyBreathingSound))
			return;
		
		breathingAudioSource.clip = heavyBreathingSound;
		// The clip loops until EndHeavyBreathing or Death stops the breathing source.
		breathingAudioSource.loop = true;
		breathingAudioSource.Play();
	}
	
	public void EndHeavyBreathing() {
		stopSoundFromSource(breathingAudioSource);
	}
	
	public void EquipGasmask() {
		playSpecificSoundOnSource(itemAudioSource, equipGasmaskSound);
	}
	
	public void UnequipGasmask() {
		playSpecificSoundOnSource(itemAudioSource, unequipGasmaskSound);
	}
	
	public void FailToPickup() {
		playSpecificSoundOnSource(itemAudioSource, failToPickupSound);
	}
	
	public void GasCough() {
		playRandomSoundOnSource(voiceAudioSource, gasCoughSounds);
	}
	
	public void PlayPiano() {
		playRandomSoundOnSource(itemAudioSource, pianoSounds);
	}
	
	public void PickupFlare() {
		playSpecificSoundOnSource(itemAudioSource, pickupFlareSound);
	}
	
	public void PickupBullet() {
		playSpecificSoundOnSource(itemAudioSource, pickupBulletSound);
	}
	
	public void PickupGasmask() {
		playSpecificSoundOnSource(itemAudioSource, pickupGasmaskSound);
	}
	
	public void PickupRifle() {
		playSpecificSoundOnSource(itemAudioSource, pickupRifleSound);
	}
	
	public void PickupFlesh() {
		playSpecificSoundOnSource(itemAudioSource, pickupFleshSound);
	}
	
	public void PickupLetter() {
		playSpecificSoundOnSource(itemAudioSource, pickupLetterSound);
	}
}
