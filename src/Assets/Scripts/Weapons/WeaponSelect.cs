using UnityEngine;

public class WeaponSelect : MonoBehaviour {
	private GameObject[] mWeapons;
	public enum weapon { Empty, Flare, Flesh, Rifle };
	public weapon currentWeapon;
	public bool hasRifle = false;

	// References for the different weapons in the scene.
	public GameObject flareGameObject;
	public GameObject rifleGameObject;
	public GameObject[] fleshGameObjects;

	// Need to access the Player's script and the player's animation
	private GameObject mPlayerGO;
	private Player mPlayerScript;
	private PlayerAnimationManager mPlayerAnimationManager;

	// Reference to each of the weapons.
	private FlareWeapon mFlareWeapon;
	private FleshWeapon mFleshWeapon;
	private RifleWeapon mRifleWeapon;
	
	// Keep a local variable for the first time Start() is called and set it to true.
	private bool firstRun;

	// The two states that the weapon changing can happen in.
	public bool ChangingWeapon { get; set; }

	// Whether the player should be played the audio for the weapon change.
	private bool mPlayAudio;
	
	//====================================================================
	// Start
	//====================================================================
	void Start () {
		// Child order must follow the weapon enum: child 0 is Empty, 1 Flare, 2 Flesh, 3 Rifle.
		// The lookups below and ChangeWeapon index by it.
		mWeapons = new GameObject[transform.GetChildCount()];
		
		for(int i=0; i < transform.GetChildCount(); i++) {
			mWeapons[i] = transform.GetChild(i).gameObject;
		}
		
		mPlayerGO = GameObject.FindGameObjectWithTag("Player");
		mPlayerScript = mPlayerGO.GetComponent<Player>();
		mPlayerAnimationManager = mPlayerGO.GetComponent<PlayerAnimationManager>();
		
		mFlareWeapon = mWeapons[(int)weapon.Flare].GetComponent<FlareWeapon>();
		mFleshWeapon = mWeapons[(int)weapon.Flesh].GetComponent<FleshWeapon>();
		mRifleWeapon = mWeapons[(int)weapon.Rifle].GetComponent<RifleWeapon>();

		firstRun = true;
		ChangingWeapon = false;

		HideWeapon();
	}
	
	//====================================================================
	// Update
	//====================================================================
	void Update () {
		if(firstRun) {
			// This is done on the first Update rather than in Start, with audio off, so the
			// initial weapon is selected silently.
			SwitchWeapon(currentWeapon, false); // Passing currentWeapon to function SwitchWeapon
			firstRun = false; // firstRun is set to false.
		}
		
		if(mPlayerGO.GetComponent<Player>().ControlsDisabled) {
			return;
		}
		
		// Don't allow to switch weapon if we are currently loading
		// the rifle.
		if(currentWeapon == WeaponSelect.weapon.Rifle) {
			// While the rifle reloads or fires, no switch is accepted.
			if(mRifleWeapon.loadingRifle || mPlayerScript.isShooting) {
				return;
			}
		}
		
		// The else-if chain allows at most one switch per frame, with Flare checked first.
		if((Input.GetButtonDown("Flare")) && (mFlareWeapon.currentFlareAmmo > 0) && (currentWeapon != WeaponSelect.weapon.Flare)) {
			SwitchWeapon(WeaponSelect.weapon.Flare, true);
		} else if((Input.GetButtonDown("Flesh")) && (mFleshWeapon.hasFlesh) && (currentWeapon != WeaponSelect.weapon.Flesh)) {
			SwitchWeapon(WeaponSelect.weapon.Flesh, true);
		} else if((Input.GetButtonDown("Rifle")) && (currentWeapon != WeaponSelect.weapon.Rifle) && (hasRifle)) {
			SwitchWeapon(WeaponSelect.weapon.Rifle, true);
		}
	}
	
	public void SwitchWeapon(WeaponSelect.weapon switchTo, bool playAudio) {
		// Check if we should drop the flesh that's currently equipped
		if(this.currentWeapon == WeaponSelect.weapon.Flesh && switchTo != WeaponSelect.weapon.Flesh) {
			mFleshWeapon.DropFlesh();
		}

		// This is cleared later by the selected weapon; the rifle does so in DoneWithWeaponChange.
		ChangingWeapon = true;
		mPlayAudio = playAudio;
		
		if(currentWeapon == WeaponSelect.weapon.Rifle && switchTo != currentWeapon) {
			// currentWeapon changes at once, but the new weapon is only shown when ChangeWeapon
			// runs after the put-away clip.
			currentWeapon = switchTo;
			mRifleWeapon.reloadAudioSource.PlayOneShot(mRifleWeapon.putAwayRifle);
			mPlayerAnimationManager.PlayAnimation(PlayerAnimationManager.PlayerAnimation.PutAwayRifle, 1.0f);
			Invoke("ChangeWeapon", mPlayerAnimationManager.GetAnimationState(PlayerAnimationManager.PlayerAnimation.PutAwayRifle).length);
		} else if(currentWeapon == WeaponSelect.weapon.Flare && switchTo != currentWeapon && switchTo != WeaponSelect.weapon.Flesh && mFlareWeapon.currentFlareAmmo > 0) {
			currentWeapon = switchTo;
			mPlayerAnimationManager.PlayBackwardsAnimation(PlayerAnimationManager.PlayerAnimation.PrepareFlare, -1f);
			Invoke("ChangeWeapon", mPlayerAnimationManager.GetAnimationState(PlayerAnimationManager.PlayerAnimation.PrepareFlare).length);
		} else {
			currentWeapon = switchTo;
			ChangeWeapon();
		}
	}
	
	public void HideWeapon() {
		// Hide all weapons! psssh, psssh!
		flareGameObject.SetActiveRecursively(false);
		rifleGameObject.SetActiveRecursively(false);
		foreach (GameObject fleshGameObject in fleshGameObjects) {
			fleshGameObject.SetActiveRecursively(false);
		}
	}

	public void ShowCurrentWeapon() {
		if (this.currentWeapon == WeaponSelect.weapon.Flare) {
			flareGameObject.SetActiveRecursively(true);
		} else if (this.currentWeapon == WeaponSelect.weapon.Rifle) {
			mRifleWeapon.ShowRifle();
		} else if (this.currentWeapon == WeaponSelect.weapon.Flesh) {
			mFleshWeapon.SetLimbType(mFleshWeapon.fleshType);
		}
	}
	
	private void ChangeWeapon() {
		// Hide all the weapons.
		HideWeapon();

		switch (currentWeapon) {
		case WeaponSelect.weapon.Flare:
			mFlareWeapon.WeaponSelected(mPlayAudio);
			break;
		case WeaponSelect.weapon.Flesh:
			mFleshWeapon.WeaponSelected(mPlayAudio);
			break;
		case WeaponSelect.weapon.Rifle:
			mRifleWeapon.WeaponSelected(mPlayAudio);
			break;
		}
		
		// Cycle through the weapons, if the index is the same as the
		// current weapon: set that weapon to active, otherwise deactivate it.
		for(int i=0; i < transform.GetChildCount(); i++) {
			if(i == ((int)currentWeapon)) {
				mWeapons[i].SetActiveRecursively(true);
			} else {
				mWeapons[i].SetActiveRecursively(false);
			}
		}
	}
	
	public GameObject GetWeapon(weapon weapon) {
		GameObject go;
		
		switch (weapon) {
		case WeaponSelect.weapon.Flare:
			go = transform.GetChild((int)weapon).gameObject;
			break;
		case WeaponSelect.weapon.Flesh:
			go = transform.GetChild((int)weapon).gameObject;
			break;
		case WeaponSelect.weapon.Rifle:
			go = transform.GetChild((int)weapon).gameObject;
			break;
		default:
			// Empty maps to child 0, since its enum value is 0.
			go = transform.GetChild(0).gameObject;
			break;
		}
		
		return go;
	}
}
