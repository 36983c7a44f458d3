using UnityEngine;
using System.Collections;

public class RifleWeapon : MonoBehaviour {
	
	// Sound clips
	public AudioSource selectAudioSource;
	public AudioSource fireAudioSource;
	public AudioSource noAmmoAudioSource;
	public AudioSource reloadAudioSource;
	
	public AudioClip select;
	public AudioClip shoot;
	public AudioClip reload;
	public AudioClip shootNoAmmo;
	public AudioClip putAwayRifle;
	public AudioClip showRifle;
	
	// HUD
	public Texture2D crosshairTexture;
	
	// Variables for ammo handling
	public int maxRifleAmmo;
	public int currentRifleAmmo = 0;
	
	// Environment variables for rifle weapon
	public float shootingDistance;
	
	// Shooting variables
	public float maxShootingDirectionError;
	public int damageDoneByShot;
	
	// Graphical variables for rifle weapon
	public GameObject muzzleFlare;
	public GameObject reloadBullet;
	public GameObject[] rifleAmmunition;
	
	// Private variables
	private float mPreviousShot = 0;
	private float mPreviousClick = 0;
	private GameObject mPlayerGO;
	private PlayerAnimationManager mPlayerAnimationManager;
	private Player mPlayer;
	private WeaponSelect mWeapon;
	private bool mIsLoaded = false;
	public bool loadingRifle { get; private set; }
	private float mShootAnimationTime;
	private float mFireCooldown;

	private void Start() {
		// The weapon needs to access the player and animation controller
		mPlayerGO = GameObject.FindGameObjectWithTag("Player");
		mPlayerAnimationManager = mPlayerGO.GetComponent<PlayerAnimationManager>();

		AnimationState shootAnimation = mPlayerAnimationManager.GetAnimationState(PlayerAnimationManager.PlayerAnimation.Shoot);
		// Time until the shot resolves is 18 frames of the shoot clip, e.g. 18 / 30 fps = 0.6 s.
		// The fire cooldown is the whole clip length.
		mShootAnimationTime = 18f / shootAnimation.clip.frameRate;
		mFireCooldown = shootAnimation.length;
		// Starting one cooldown in the past lets the first shot fire as soon as Time.time passes
		// zero.
		mPreviousShot = - mFireCooldown;

		// The weapon needs to access information about the player and
		//  the method to set whether a weapon is changing state.
		mPlayer = mPlayerGO.GetComponent<Player>();
		// WeaponSelect must sit on this object's parent.
		mWeapon = transform.parent.GetComponent<WeaponSelect>();
		mPlayer.isShooting = false;
		mIsLoaded = false;
		loadingRifle = false;

		// Update the display of the weapon ammo.
		StartCoroutine(UpdateRifleAmmoDisplay(0));

		// The reload graphic needs to be deactivated recursively since
		//  the particle effect needs some seconds to finish its
		//  animation before turning off the whole game object.
		reloadBullet.SetActiveRecursively(false);
	}
	
	private void Update() {
		if(Input.GetButtonDown("Fire1") && !mPlayerGO.GetComponent<Player>().ControlsDisabled && !mWeapon.ChangingWeapon) {
			PrimaryFire();
		}
		// Reload starts by itself whenever the rifle is unloaded and ammo remains. loadingRifle
		// stops a second coroutine from starting on the following frames.
		if(!mIsLoaded && !loadingRifle && currentRifleAmmo > 0) {
			StartCoroutine(ReloadWeapon());
		}
	}
	
	public void WeaponSelected(bool playAudio) {
		if(playAudio) {
			// Play audio and change the animation to show the rifle.
			selectAudioSource.PlayOneShot(select);
		}
		ShowRifle();
		reloadAudioSource.PlayOneShot(showRifle);
		// The rifle is shown by playing the put-away clip in reverse. ChangingWeapon stays true,
		// which blocks firing, until that clip's length has passed.
		mPlayerAnimationManager.PlayBackwardsAnimation(PlayerAnimationManager.PlayerAnimation.PutAwayRifle, -1);
		Invoke("DoneWithWeaponChange", mPlayerAnimationManager.GetAnimationState(PlayerAnimationManager.PlayerAnimation.PutAwayRifle).length);
	}

	public void ShowRifle() {
		mWeapon.rifleGameObject.SetActiveRecursively(true);
		reloadBullet.SetActiveRecursively(false);
	}

	private void DoneWithWeaponChange() {
		// Setting this back to false tells the weapon switching script that we are done.
		mWeapon.ChangingWeapon = false;
	}
	
	private void PrimaryFire() {
		// Make sure that some time has passed since the last shot
		if(Time.time > mPreviousShot + mFireCooldown) {
			// mIsLoaded is cleared after every shot, so each shot needs a full reload first.
			if(mIsLoaded && currentRifleAmmo > 0) {
				Vector3 shootingDirection = transform.forward;
				shootingDirection.x += Random.Range(-maxShootingDirectionError, maxShootingDirectionError);
				shootingDirection.y += Random.Range(-maxShootingDirectionError, maxShootingDirectionError);
				Ray ray = new Ray(transform.position, shootingDirection);
				RaycastHit hit;
				int mask = (1 << 13);
				Debug.DrawRay(transform.position, shootingDirection * shootingDistance);
				// The result is ignored. On a miss, hit keeps a null collider, which
				// ShootSoundEvent checks.
				Physics.Raycast (ray, out hit, shootingDistance, mask);
				
				// Update the ammo count
				currentRifleAmmo--;
				StartCoroutine(UpdateRifleAmmoDisplay(0));
				
				StartCoroutine(ShootSoundEvent(hit));
			} else if(currentRifleAmmo <= 0) {
				noAmmoAudioSource.PlayOneShot(shootNoAmmo);
			}
			// The cooldown restarts on every click past it, including dry clicks and clicks made
			// while still reloading.
			mPreviousShot = Time.time;
		}
	}
	
	IEnumerator ShootSoundEvent(RaycastHit dino) {
		mPlayer.isShooting = true;
		
		mPlayerAnimationManager.PlayAnimation(PlayerAnimationManager.PlayerAnimation.Shoot, 1);
		fireAudioSource.PlayOneShot(shoot);
		
		yield return new WaitForSeconds(mShootAnimationTime);
		
		mIsLoaded = false;
		mPlayer.isShooting = false;
		
		// Need to activate the particle emitters through a function call...
		ParticleEmitter[] emitters = muzzleFlare.GetComponentsInChildren<ParticleEmitter>();
		foreach(ParticleEmitter emitter in emitters) {
			emitter.Emit();
		}
		
		// Only collider Dino with index 13, which should be the most efficient way to a dino collision.
		// Detect if we hit anything and take the correct action upon that.
		if(dino.collider != null) {
			// The hit collider's parent must carry EnemyVariables.
			dino.collider.gameObject.transform.parent.GetComponent<EnemyVariables>().TakeDamage(damageDoneByShot);
		}
	}
	
	private void SecondaryFire() {
		Debug.Log("RifleWeapon :: Secondary fire... or maybe stab!");
	}
	
	/// <summary>
	/// Adds provided amount of rifle ammo to the current ammo stock.
	/// Takes into account when adding more ammo to the stock would
	/// lead to an overflow and prevents this.
	/// </summary>
	/// <param name="ammount">
	/// An int specifying the amount of ammo that should be added
	/// to the current ammo stock.
	/// A <see cref="System.Int32"/>
	/// </param>
	public void PickupRifleAmmo(int ammount) {
		// Example: with max 5 and current 4, picking up 3 gives 5, not 7.
		if((this.currentRifleAmmo + ammount) > maxRifleAmmo) {
			this.currentRifleAmmo = maxRifleAmmo;
		} else {
			this.currentRifleAmmo += ammount;
		}
	}
	
	public IEnumerator UpdateRifleAmmoDisplay(float waitWithReloadTime) {
		// Slot i shows while i < currentRifleAmmo, so with 2 rounds and 5 slots, slots 0 and 1
		// show. The wait only delays when the coroutine ends.
		for(int i=0; i < this.rifleAmmunition.Length; i++) {
			// Show bullet if there is excess ammo
			if(i < currentRifleAmmo) {
				rifleAmmunition[i].SetActiveRecursively(true);
			} else {
				rifleAmmunition[i].SetActiveRecursively(false);
			}
		}
		yield return new WaitForSeconds(waitWithReloadTime);
	}
	
	public bool IsRifleAmmoFull() {
		return currentRifleAmmo >= maxRifleAmmo;
	}

	private IEnumerator ReloadWeapon() {
		reloadBullet.SetActiveRecursively(true);
		loadingRifle = true;

		mPlayerAnimationManager.PlayAnimation(PlayerAnimationManager.PlayerAnimation.Reload, 1);
		reloadAudioSource.PlayOneShot(reload);

		yield return new WaitForSeconds(mPlayerAnimationManager.GetAnimationState(PlayerAnimationManager.PlayerAnimation.Reload).length);

		reloadBullet.SetActiveRecursively(false);
		loadingRifle = false;
		mIsLoaded = true;
	}
	
	void OnGUI()
	{
		if(null != crosshairTexture)
		{
			Rect position = new Rect((Screen.width - crosshairTexture.width) / 2, 
				(Screen.height - crosshairTexture.height) / 2, crosshairTexture.width, crosshairTexture.height);
			GUI.DrawTexture(position, crosshairTexture);
		}
	}
}
