using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/** Player
 * The Player class handles the whole player in the game.
 * This class acts as the main player controller, and is a good place for events to happen to the player (check the first example :P)
 **/

public class Player : MonoBehaviour {
	
	// GUI and movement variables
	public int maxHealth;
	public int currentHealth;
	public float timeBeforeRegen;
	public float lifeRegenSpeed;
	
	// General player elements
	public bool  playIntro;
	public float normalSpeed;
	public float sprintSpeed;
	public float sprintAgainProcentage;
	public float sprintDrain;
	public float sprintRecharge;
	
	// Particle Effects
	public float gasDamageTime;		// amount of time for gas to damage the player
	public float gasCoughTime;		// amount of time for the player to cough in the gas
	public ParticleEmitter RainEmitter;
	
	// Debugging and Design
	public bool showGuiText;
	public bool allowCheats;
	
	private PlayerSoundManager mPlayerSoundManager;
	private PlayerAnimationManager mPlayerAnimationMgr;
	private WeaponSelect mWeaponSelect;
	private GuiEffects mGuiEffects;
	
	private bool doingTransition;
	

	// Safe zone
	private float mSafeZoneEnterDistance;
	private SafeZone mSafeZoneToEnter;
	
	// Health and regeneration
	private float mRegenHealth;
	private float mHealthCharger;
	
	// Sprint variables
	private float mSprintMax;
	private float mSprintCurrent;
	private bool mSprintPenalty;
	private bool mSprinting;
	private bool mSprintAftermath;

	
	// Gasmask stuff
	private bool mGasmaskEquipped;
	
	// Gas stuff mostly used outside this script
	private bool mInGas;
	private float mGasDamageTimer;
	private float mGasCoughTimer;
	
	// Disabling Controls (from Pickup script mostly)
	private bool mControlsDisabled;
	
	// cheat: invincibility
	private bool mCheatIsImmortal;
	private float mGasMaskCooldown;
	
	public float deathTime = 2f;
	
	public bool isSprinting {
		get { return mSprinting; }
	}
	
	public bool isMakingSound
	{
		get { return mSprinting; } // may be more variables later so it's split up into two
	}
	
	public bool isShooting {
		get;
		set;
	}
	
	public bool inSafeZone {
		get;
		set;
	}
	
	public bool hasGasmask {
		get;
		set;
	}
	
	public bool gasmaskEquipped {
		get;
		set;
	}
	
	public List<MustardGas> playerGas
	{
		get;
		set;
	}
	
	public bool ControlsDisabled
	{
		get {
			return mControlsDisabled;
		}
	}

	void Start () {
		// The door range is copied from Pickup once at Start; later changes to pickUpDistance do
		// not reach it.
		mSafeZoneEnterDistance = GetComponent<Pickup>().pickUpDistance;
		mWeaponSelect = GetComponentInChildren<WeaponSelect>();
		mPlayerSoundManager = GetComponent<PlayerSoundManager>();
		mGuiEffects = GetComponent<GuiEffects>();
		mPlayerAnimationMgr = GetComponent<PlayerAnimationManager>();
		
		currentHealth = maxHealth;
		
		inSafeZone = false;
		
		// Map/Waypoint stuff
	    Waypoint.AttachWaypointNodeToAll();
		Screen.showCursor = false;
		
		doingTransition = false;
		
		mSprinting = false;
		mSprintAftermath = false;
		mSprintMax = 100.0f;
		mSprintCurrent = mSprintMax;
		StopSprint();
		
		// A negative timer lets regeneration start at once whenever health is below max.
		mRegenHealth = -1.0f;
		mHealthCharger = 0.0f;
		
		mGasMaskCooldown = 0.0f;
		
		hasGasmask = false;
		gasmaskEquipped = false;
		playerGas = new List<MustardGas>();
		
		
		mGuiEffects.OnSafeZoneFadedIn += new System.EventHandler(guiEffects_OnSafeZoneFadedIn); 
		mGuiEffects.OnSafeZoneFadedDone += new System.EventHandler(guiEffects_OnSafeZoneFadedDone);
	
		// making sure that items and cut flesh don't collide with the player
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Item"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("ThrownItem"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("CutFlesh"));
	}

	void Update () {
		// While controls are disabled, no input, regeneration, sprint, gas or ground snapping is
		// processed.
		if(mControlsDisabled)
			return;
		
		if(Input.GetButtonDown("Use"))
			CheckSafeZone();
		
		// Sprint needs a Vertical axis above 0.2. StartSprint is called every frame while the
		// button is held and ignores the call when already sprinting.
		if(Input.GetButton("Sprint") && Input.GetAxis("Vertical") > 0.2)
			StartSprint();
		
		if(Input.GetButtonUp("Sprint"))
			StopSprint();
		
		if(Input.GetButtonDown("Gasmask"))
			ToggleGasmask();
		
		// activate the cheats!
		if(allowCheats)
			Cheats();
		
		RegenLogic();
		SprintLogic();
		GasLogic();
		
		ForceYLogic();
	}
	
	public enum damageType
	{
		Dino,
		Gas
	}
	
	public void TakeDamage(int damage, damageType dmgType)
	{
		currentHealth -= damage;
		
		// Fade the player
		mGuiEffects.TakeDamage();
		
		// Every hit restarts the regen delay, so RegenLogic waits timeBeforeRegen seconds before
		// healing again.
		mRegenHealth = timeBeforeRegen;
		
		// Cheat: stay alive!
		if(mCheatIsImmortal && currentHealth <= 0)
			currentHealth = 1;
		
		if(currentHealth <= 0)
		{
			mPlayerAnimationMgr.PlayAnimation(PlayerAnimationManager.PlayerAnimation.Death, 1.0f);
			// Death Sound
			mPlayerSoundManager.Death(dmgType);
			
			// Stop player movement and controls.
			ToggleControls(false);
			
			// Debug text saying the player died
			Debug.Log ("Player Died: Reloading Level");						
			
			// Die
			Invoke ("Die", deathTime);
			
			// Fade Out
			mGuiEffects.FadeOut(deathTime, Mathf.Infinity);
		}
		else
		{
			// Hurt sound
			mPlayerSoundManager.TakeDamage();
			
			// Hurt animation
			if(dmgType == damageType.Dino)
				mPlayerAnimationMgr.PlayAnimation( PlayerAnimationManager.PlayerAnimation.TakeDamage, 1.0f);	// 1.0f is max time
		}
		
	}
	
	public void ToggleControls(bool value)
	{ 
		mControlsDisabled = !value;
		GetComponent<CharacterController>().SimpleMove(Vector3.zero);
		
		// mouse look script
		MouseLook[] mouseLooks = GetComponentsInChildren<MouseLook>();
		
		foreach(MouseLook ml in mouseLooks)
		{
			// Calibrate the mouselook to the rotation of the neck node. this calibrates depending on X and Y rotation.
			if(value == true)
				ml.SetRotation();
			
			ml.enabled = value;
		}
		
		// character motor
		GetComponent("CharacterMotor").SendMessage("ToggleCanControl", value);
	}
	
	public void StartSprint()
	{	
		if(!mSprinting)
		{
			// Once stamina has run out, sprinting stays blocked until it recharges past
			// sprintAgainProcentage; with 30 set, the player must recover to above 30 of 100.
			if(mSprintCurrent > sprintAgainProcentage)
			{
				mSprintPenalty = false;
			}
			
			if(!mSprintPenalty)
			{
				mSprinting = true;
				// starting fast breathing and sprint
				GetComponent("CharacterMotor").SendMessage("AdjustSpeed", sprintSpeed);
				
				// Heavy breathing is not restarted while the previous sprint's recovery is still
				// running; it ends only when stamina refills completely.
				if(!mSprintAftermath)
				{
					mPlayerSoundManager.InitiateHeavyBreathing();
				}
			}
		}
	}
	
	public void StopSprint()
	{
		mSprinting = false;
		GetComponent("CharacterMotor").SendMessage("AdjustSpeed", normalSpeed);
	}
	
	public void SprintLogic()
	{
		if(mSprinting)
		{
			// Breathing has officially started
			mSprintAftermath = true;
			
			// Stamina runs from 0 to mSprintMax (100); at sprintDrain 20 a full bar lasts 5
			// seconds.
			mSprintCurrent -= Time.deltaTime * sprintDrain;
			
			if(mSprintCurrent < 0)
			{
				mSprintPenalty = true;
				mSprintCurrent = 0;
				StopSprint();
			}
		}
		else
		{
			mSprintCurrent += Time.deltaTime * sprintRecharge;
			
			if(mSprintCurrent > mSprintMax)
			{
				mSprintCurrent = mSprintMax;
				
				// full recovered
				if(mSprintAftermath)
				{
					mSprintAftermath = false;
					mPlayerSoundManager.EndHeavyBreathing();
				}
			}
		}
	}
	
	private void RegenLogic()
	{
		if(currentHealth == maxHealth)
		{
			return;
		}
		
		if(mRegenHealth < 0)	// start regen when regen timer is done
		{
			mHealthCharger += Time.deltaTime * lifeRegenSpeed;
			
			// Casting to int so we can use the mHealthCharger also for floats
			int intToAdd = (int) mHealthCharger;
			currentHealth += intToAdd;
			mHealthCharger -= intToAdd;
			if(currentHealth > maxHealth)
				currentHealth = maxHealth;
		}
		else	// reset healthcharger and decrease timer
		{
			// While the delay counts down the charger is zeroed, so partial progress made before a
			// hit is lost.
			mRegenHealth -= Time.deltaTime;
			mHealthCharger = 0f;
		}
	}
	
	public void ToggleGasmask()
	{
		if(hasGasmask)
		{	
			// if on cooldown
			if( Time.time > mGasMaskCooldown) 
			{		
				if(gasmaskEquipped)
				{
					mPlayerAnimationMgr.PlayBackwardsAnimation(PlayerAnimationManager.PlayerAnimation.Gasmask, -1.0f);
					mPlayerSoundManager.UnequipGasmask();
					StartCoroutine(mGuiEffects.ShowGasMask(false));
					gasmaskEquipped = false;
				}
				else
				{
					mPlayerAnimationMgr.PlayAnimation(PlayerAnimationManager.PlayerAnimation.Gasmask, 1.0f);
					mPlayerSoundManager.EquipGasmask();
					StartCoroutine( mGuiEffects.ShowGasMask(true));
					gasmaskEquipped = true;
				}
			
				// Each toggle locks the mask for 4 seconds. mGasMaskCooldown starts at 0, so the
				// first press always passes.
				mGasMaskCooldown = Time.time + 4.0f;
			}
		}
		else
		{
			mPlayerSoundManager.FailToPickup();
			Debug.Log("Player is trying to equip his gasmask, but doesn't have one");
		}
	}
	
	private void GasLogic()
	{
		if(playerGas.Count > 0 && !gasmaskEquipped)
		{
			if(!mInGas)
			{
				// Start over if the player reentered the gas
				mInGas = true;
				// The first cough comes after half of gasCoughTime and later ones every full
				// gasCoughTime; with 4 seconds, coughs come at 2, 6 and 10 seconds. Leaving the
				// gas or wearing the mask clears mInGas, so both timers restart on the next
				// exposure.
				mGasCoughTimer = gasCoughTime / 2.0f; // start coughing faster for the first cough
				mGasDamageTimer = 0.0f;
			}
			
			// Increase the counters
			mGasDamageTimer += Time.deltaTime;
			mGasCoughTimer += Time.deltaTime;
			
			// Cough
			if(mGasCoughTimer > gasCoughTime)
			{
				mPlayerSoundManager.GasCough();
				mGasCoughTimer = 0.0f;
			}
			
			// Damage
			if(mGasDamageTimer > gasDamageTime)
			{
				// Each elapsed gasDamageTime costs 1 health through TakeDamage, which also resets
				// the regen delay.
				TakeDamage(1, damageType.Gas);
				mGasDamageTimer = 0.0f;
			}
		}
		else
		{
			mInGas = false;
		}
	}
	
	/// <summary>
	/// Pulls the player down onto ground found from 1 unit above to 3 units below the feet,
	/// whenever the player stands more than 0.5 above it; it never pushes upward. Standing at y 2.0
	/// over ground at 1.2 (2.0 &gt; 1.7) places the player at 1.3.
	/// </summary>
	private void ForceYLogic()
	{
		int groundLayerMask = 16384;
		
		RaycastHit hit;
		bool hitSomething = Physics.Raycast( gameObject.transform.position + new Vector3(0,1f,0), Vector3.down, out hit, 4.0f, groundLayerMask);
		
		if(hitSomething)
		{
			if(gameObject.transform.position.y > hit.point.y + 0.5f)
				gameObject.transform.position = new Vector3( gameObject.transform.position.x, hit.point.y + 0.1f, gameObject.transform.position.z);
		}
	}
	
	private void Cheats()
	{
		if(Input.GetKeyDown(KeyCode.KeypadPlus)) // keypad plus. IDDQD
		{
			mCheatIsImmortal = !mCheatIsImmortal;
			Debug.Log ("IDDQD!");
		}
		
		if(Input.GetKeyDown(KeyCode.KeypadMinus)) // keypad minus. IDKFA
		{				
			// Flare Ammo
			FlareWeapon flare = mWeaponSelect.GetWeapon(WeaponSelect.weapon.Flare).GetComponent<FlareWeapon>();
			
			while(!flare.IsFlareAmmoFull())
			{
				flare.PickupFlare();
			}
			
			// Rifle Ammo
			RifleWeapon rifle = mWeaponSelect.GetWeapon(WeaponSelect.weapon.Rifle).GetComponent<RifleWeapon>();

			while(!rifle.IsRifleAmmoFull())
			{
				rifle.PickupRifleAmmo(1);
			}
			
			// Guts
			FleshWeapon flesh = mWeaponSelect.GetWeapon(WeaponSelect.weapon.Flesh).GetComponent<FleshWeapon>();
			
			if(!flesh.hasFlesh)
			{
				flesh.hasFlesh = true;
				flesh.SetLimbType(DeadSoldier.limbTypes.rightArm);
			}
				
			// Rifle and Gasmask
			if(!mWeaponSelect.hasRifle)
				mWeaponSelect.hasRifle = true;
			
			if(!hasGasmask)
				hasGasmask = true;
			
			Debug.Log ("IDKFA!");
		}
	}
	
	void Die()
	{
		Application.LoadLevel(Application.loadedLevel);
	}
	
	private void CheckSafeZone(){
		// doingTransition blocks another door until OnSafeZoneFadedDone runs, and controls stay
		// off in between.
		if(doingTransition)
		  	return;
		
	   	Ray ray = Camera.main.ScreenPointToRay (new Vector2(Screen.width / 2, Screen.height / 2));
	  	RaycastHit hit;
		
		int mask = 2048;
		
	  	if (Physics.Raycast (ray, out hit, mSafeZoneEnterDistance, mask)) 
		{
			ToggleControls(false);
			
			doingTransition = true;
						
			// Tell guieffects to start the fade
			mGuiEffects.SafeZoneFade();
		
			// The SafeZone sits on the parent of the hit collider. It is kept here because the
			// fade events use it later to pick the teleport point.
			mSafeZoneToEnter = hit.transform.parent.GetComponent<SafeZone>();
			
			// Play sound
			mSafeZoneToEnter.WalkThroughDoor();
		}
	}
	
	private void guiEffects_OnSafeZoneFadedDone(object sender, System.EventArgs e) {
		// re-enable player controls
  		ToggleControls(true);
		doingTransition = false;
	}
	
	private void guiEffects_OnSafeZoneFadedIn(object sender, System.EventArgs e) {
		Transform trans;
		
		// set the player position
		if(inSafeZone)
		{
			GameObject.FindGameObjectWithTag("AmbientSound").GetComponent<AmbienceSoundManager>().MuffleAmbience(false);
			trans = mSafeZoneToEnter.teleportOutPosition;
			RainEmitter.emit = true;
			mSafeZoneToEnter.Rain.emit = false;
			
		}
		else
		{
			GameObject.FindGameObjectWithTag("AmbientSound").GetComponent<AmbienceSoundManager>().MuffleAmbience(true);
			trans = mSafeZoneToEnter.teleportInPosition;
			RainEmitter.emit = false;
			mSafeZoneToEnter.Rain.emit = true;
		}
		
		// enter/leave safezone
		inSafeZone = !inSafeZone;
		
		// teleport player
		gameObject.transform.position = trans.position;
		gameObject.transform.rotation = trans.rotation;
		mPlayerAnimationMgr.RewindPickupIndicator();
	}

	void OnGUI()
	{
		if(showGuiText)
		{
			GUIStyle normGUIStyle = new GUIStyle();
			normGUIStyle.fontSize = 36;
		
			GUI.Label (new Rect (10,10,150,100), currentHealth + "/" + maxHealth, normGUIStyle);

			
			// Show weapon hud
			switch(mWeaponSelect.currentWeapon)
			{
			case WeaponSelect.weapon.Empty:
				GUI.Label(new Rect(10, 50, 150, 100), mWeaponSelect.currentWeapon.ToString());
				break;
			case WeaponSelect.weapon.Flare:
				GUI.Label(new Rect(10, 50, 150, 100), mWeaponSelect.currentWeapon.ToString() + " " + mWeaponSelect.GetWeapon(WeaponSelect.weapon.Flare).GetComponent<FlareWeapon>().currentFlareAmmo);
				break;
			case WeaponSelect.weapon.Flesh:
				GUI.Label(new Rect(10, 50, 150, 100), mWeaponSelect.currentWeapon.ToString());
				break;
			case WeaponSelect.weapon.Rifle:
				GUI.Label(new Rect(10, 50, 150, 100), mWeaponSelect.currentWeapon.ToString() + " " + mWeaponSelect.GetWeapon(WeaponSelect.weapon.Rifle).GetComponent<RifleWeapon>().currentRifleAmmo);
				break;
			}
			
			if(gasmaskEquipped)
				GUI.Label(new Rect(10, 100, 150, 100), "Gasmask On");
			else
				GUI.Label(new Rect(10, 100, 150, 100), "Gasmask Off");
		}
	}
	
	IEnumerator DisableControlsTime(float time)
	{
		ToggleControls(false);
		
		yield return new WaitForSeconds( time );
		
		ToggleControls(true);
    }
}
