using UnityEngine;
using System.Collections;

// Script to handle Picking up stuff out in the world.
// This script should be attached to the first person controller (or director of your character).

public class Pickup : MonoBehaviour {
	
	public float pickUpDistance; 								// Distance the player can pick up from
	public float pickUpFieldOfView; 							// Field of view of the camera
	public float lookDownAtSelfTime;							// Time it should take for the player to look down
	public float lookDownAtSelfMiddleWaitTime;					// the time The player has to hold the bullet in his hand
	
	private int mPickupLayerMask; 								// the layers that can be picked up
	private int mTotalPickupLayerMask;							// The mask for everything the ray can hit, including all that can be picked up. Keeping track of all the ray hits can become too inconsistent and far too complicated. This way you raycast on everything, and when it's something the player can pick up, it'll go further, but otherwise gives false when hitting something non-pickupable
	private WeaponSelect mWeaponSelect;
	private PlayerAnimationManager mPlayerAnimationMgr;
	private Transform mNeck;											// A reference to the neck of the character, so the player can be made to look down at himself
	private Player mPlayer;												// Link to the player for the controldisabling part. It looks kinda silly if you can still control the player while it translates to look down.
	private PlayerSoundManager mPlayerSound;							// it makes much more sense to play the pickup sound function on the character itself, as it is a sound that person makes.
	private RifleWeapon mRifleWeapon;
	private RaptorHuntDronePlayer mDronePlayer;							// to disable the flare and ammo script if the player is being tracked
	
	private bool mDoTiltDown;										// true when the (neck) transform needs to be moved to look down
	private bool mDoTiltWait;										// Once looking down if needs to pause for a sec
	private bool mDoTiltUp;											// Finally it should look up again.
	private float mTimeCounter;											// A simple timer for the tilting of the neck
	private bool mInitiateBulletLookDown;								// if it's the first time the player picks up a bullet
	private bool mInitiateFlareLookDown;								// I could also combine these two values into one, but that would be different then the basics
	
	private Vector3 mStartEularRotation;									// Starting rotation of the neck node
	private Vector3 mEndEularRotation;									// Ending rotation so the player can look down at the item, only if it's the player's first pickup of the item
	
	private float pickupCooldown;									// mainly for getting past the 1 second delay and skipping the picking up animation

	public bool indicatePickup {
		get; 
		set;
	}

	void Start () {
		mWeaponSelect = GetComponentInChildren<WeaponSelect>();
		// The rifle is cached once here, so WeaponSelect must be on a child and already return its
		// rifle at Start.
		mRifleWeapon = mWeaponSelect.GetWeapon(WeaponSelect.weapon.Rifle).GetComponent<RifleWeapon>();
		
		mPickupLayerMask = 1024;
		mTotalPickupLayerMask = 35840;
		
		mDoTiltDown = false;
		mDoTiltWait = false;
		mDoTiltUp = false;
		mInitiateBulletLookDown = false;
		mInitiateFlareLookDown = false;
		
		indicatePickup = false;
		
		// The neck is the camera's grandparent; the camera hierarchy must keep that depth for the
		// look-down to move the right transform.
		mNeck = Camera.main.transform.parent.parent;
		mPlayer = GetComponent<Player>();
		mPlayerSound = GetComponent<PlayerSoundManager>();
		mPlayerAnimationMgr  = GetComponent<PlayerAnimationManager>();
		mDronePlayer = GetComponentInChildren<RaptorHuntDronePlayer>();
	}
	
	void Update () {
		PickupAnim();
		
        // Each successful pickup sets the cooldown to the swipe animation length, so Use is
        // ignored until the animation has played out. The cooldown is decremented after this
        // check, so the frame that sets it does not count.
        if (Input.GetButtonDown("Use") && !mPlayer.ControlsDisabled && pickupCooldown <= 0)
        {
            PickUp();
        }
		
		if(pickupCooldown > 0)
		{
			pickupCooldown -= Time.deltaTime;
		}
		
		// First pickups at start of game and tilting should be locked
		if((Persistance.playFirstBulletTutorial && mInitiateBulletLookDown)
		|| (Persistance.playFirstFlareTutorial && mInitiateFlareLookDown))
			firstPickupInitiate();
			
	  	if(mDoTiltDown || mDoTiltWait || mDoTiltUp)
			pickupFirstTilt();
	}
	
	// Basically just the indicator Raycast, which checks every pickup time if it needs to be visible or not.
	void PickupAnim()
  	{
		// Full ray until it hits the object it is pointing at.
	   	Ray ray = Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2));
	 	RaycastHit hit;
		
	   	if (Physics.Raycast(ray, out hit, pickUpDistance, mTotalPickupLayerMask))
		{
			// Off unless what the ray hits now can be picked up
			indicatePickup = false;
			{
				// Successfully changed to tags as well, because with tags we can pick up things and still raycast through it, now it's consistent in that way as well. It's a nicer idea to check tags anyway.
				int layer = hit.transform.gameObject.layer;
				 
				if(layer == LayerMask.NameToLayer("Item") || layer == LayerMask.NameToLayer("ThrownItem"))
				{
					string hitTag = hit.transform.gameObject.tag;
					
					// It needs to find a different layermask to see if the object is on the layers it can pick up
					switch(hitTag)
					{
					case "PickupFlare":		// If the ammo is already in the "inventory" we should stop the indicator going on, otherwise there's nothing that can be picked up
						{
							// With flare ammo full the indicator stays off, and if flares are in
							// hand ShowCurrentWeapon is called instead.
							if(!mWeaponSelect.GetWeapon(WeaponSelect.weapon.Flare).GetComponent<FlareWeapon>().IsFlareAmmoFull())
								indicatePickup = true;
							
							else if(mWeaponSelect.currentWeapon == WeaponSelect.weapon.Flare)
								mWeaponSelect.ShowCurrentWeapon();
						}
						break;
					case "PickupBullet":	// same here, if the rifle ammo is full we shouldn't indicate it
						{
							if(!mWeaponSelect.GetWeapon(WeaponSelect.weapon.Rifle).GetComponent<RifleWeapon>().IsRifleAmmoFull())
								indicatePickup = true;
						}
						break;
					case "PickupFlesh":		// same also if it doesn't have any limbs, we should be able to pick up the flesh item
						{	
							if(!mWeaponSelect.GetWeapon(WeaponSelect.weapon.Flesh).GetComponent<FleshWeapon>().hasFlesh)
								indicatePickup = true;
						}
						break;
					default:	// When tag is zero or does not exist anymore
						indicatePickup = true;
						break;
					}
				}
				else if(layer == LayerMask.NameToLayer("CutFlesh"))
				{
					// The hit collider sits under a parent tagged CutFlesh; the indicator shows
					// only while the flesh weapon is empty.
					if(hit.transform.parent.gameObject.tag == "CutFlesh" && !mWeaponSelect.GetWeapon(WeaponSelect.weapon.Flesh).GetComponent<FleshWeapon>().hasFlesh)
						indicatePickup = true;
				}
				else if(layer == LayerMask.NameToLayer("SafeZone"))
				{
					indicatePickup = true;
				}
			}
	  	}
		else	// optimization
		{
			indicatePickup = false;
		}
  	}
	
	void PickUp ()
  	{	
		// Full ray until it hits the object it is pointing at.
	  	Ray ray = Camera.main.ScreenPointToRay (new Vector2(Screen.width / 2, Screen.height / 2));
	   	RaycastHit hit;
		
		// ok now it needs to check for the mPickupLayerMask
	   	if(Physics.Raycast(ray, out hit, pickUpDistance, mPickupLayerMask))
		{			
			string hitTag = hit.transform.gameObject.tag;
			bool picked = true;
			
			switch(hitTag)
			{
			case "PickupFlare":
			   	// For these tags the PickupTrigger sits on the parent of the hit collider, so the
			   	// hit object must have a parent that carries one.
			   	picked = PickupFlare(hit.transform.parent.gameObject.GetComponent<PickupTrigger>());
				break;
			case "PickupBullet":
				picked = PickupBullet(hit.transform.parent.gameObject.GetComponent<PickupTrigger>());
				break;
			case "PickupGasmask":
				picked = PickupGasmask(hit.transform.parent.gameObject.GetComponent<PickupTrigger>());
				break;
			case "PickupFlesh":
				// It's different for the flesh, because it has no pickuptrigger, only the CutFlesh which has a pickuptrigger might do that, but the flesh item and this are totally two different things
				picked = PickupFleshItem(hit.transform.gameObject);
				break;
			case "PickupLetter":
				picked = PickupLetter(hit.transform.parent.gameObject.GetComponent<PickupTrigger>());
				break;
			case "PickupRifle":
				picked = PickupRifle(hit.transform.parent.gameObject.GetComponent<PickupTrigger>());
				break;
			case "Piano":
				// The piano plays a sound but returns false, so the pickup indicator is not
				// rewound.
				picked = false;
				mPlayerSound.PlayPiano();
				break;
			default:
				picked = false;
				break;
			}
			
			
			// Only a successful pickup rewinds the indicator animation. Failed attempts play
			// FailToPickup inside the helpers and leave the indicator as it is.
			if(picked)
			{
				mPlayerAnimationMgr.RewindPickupIndicator();
				indicatePickup = false;
			}
		}
	}

	private bool PickupFlare(PickupTrigger pU){
		FlareWeapon flare = mWeaponSelect.GetWeapon(WeaponSelect.weapon.Flare).GetComponent<FlareWeapon>();
		
		if(!flare.IsFlareAmmoFull())
		{
			// Play animation
			mPlayerAnimationMgr.PlayAnimation( PlayerAnimationManager.PlayerAnimation.PickupSwipe, 1.0f);
			pickupCooldown = mPlayerAnimationMgr.GetAnimationState( PlayerAnimationManager.PlayerAnimation.PickupSwipe).length;
			
			// Enable the look down script for the first time
			if(!mDronePlayer.playerIsHunted)
				mInitiateFlareLookDown = true;
			
			// Play sound and flare activate pickup
			pU.PickUp(true);
			mPlayerSound.PickupFlare();
			flare.PickupFlare();
			return true;
		}
		else
		{
			mPlayerSound.FailToPickup();
			return false;
		}
	}
	
	private bool PickupBullet(PickupTrigger pU)
	{
		if(!mRifleWeapon.IsRifleAmmoFull())
		{
			// play animation
			mPlayerAnimationMgr.PlayAnimation( PlayerAnimationManager.PlayerAnimation.PickupSwipe, 1.0f);
			pickupCooldown = mPlayerAnimationMgr.GetAnimationState( PlayerAnimationManager.PlayerAnimation.PickupSwipe).length;
	
			// Enable the look down script for the first time
			if(!mDronePlayer.playerIsHunted)
				mInitiateBulletLookDown = true;	
			
			// Play sound and rifle activate pickup
			pU.PickUp(true);
			mPlayerSound.PickupBullet();
			mRifleWeapon.PickupRifleAmmo(1);
			return true;
		}
		else
		{
			mPlayerSound.FailToPickup();
			return false;
		}
	}
	

	private bool PickupGasmask(PickupTrigger pU)
	{
		// Play animation
		mPlayerAnimationMgr.PlayAnimation( PlayerAnimationManager.PlayerAnimation.PickupSwipe, 1.0f);
		pickupCooldown = mPlayerAnimationMgr.GetAnimationState( PlayerAnimationManager.PlayerAnimation.PickupSwipe).length;
		
		// Play sound and gasmask pickup
		pU.PickUp(true);
		mPlayerSound.PickupGasmask();
		GetComponent<Player>().hasGasmask = true;
		return true;
	}

	private bool PickupRifle(PickupTrigger pU)
	{
		// Play animation
		mPlayerAnimationMgr.PlayAnimation( PlayerAnimationManager.PlayerAnimation.PickupSwipe, 1.0f);
		pickupCooldown = mPlayerAnimationMgr.GetAnimationState( PlayerAnimationManager.PlayerAnimation.PickupSwipe).length;
		
		// Play sound and rifle pickup
		pU.PickUp(true);
		mPlayerSound.PickupRifle();
		mWeaponSelect.hasRifle = true;
		
		// The rifle is only drawn when the hands are empty. Picking it up also adds one round
		// unless rifle ammo is already full.
		if(mWeaponSelect.currentWeapon == WeaponSelect.weapon.Empty)
			mWeaponSelect.SwitchWeapon(WeaponSelect.weapon.Rifle, true);
		
		if(!mRifleWeapon.IsRifleAmmoFull())
			mRifleWeapon.PickupRifleAmmo(1);
		
		return true;
	}

	private bool PickupFleshItem(GameObject flesh)
	{
		// Checking if the flesh isn't being eaten at the moment and has flesh left
		FleshItem fI = flesh.GetComponentInChildren<FleshItem>();
		
		if(fI.isBeingEaten)
		{
			mPlayerSound.FailToPickup();
			return false;
		}
		else
		{	// Checking if the player doesn't already have flesh equipped
			FleshWeapon fW = mWeaponSelect.GetWeapon(WeaponSelect.weapon.Flesh).GetComponent<FleshWeapon>();
			
			// There's an error where the flesh item remains, after already equipping it, as his other arm. To fix that I just put in another clause to not pick any flesh up if the flesh weapon already has flesh
			if(fW.hasFlesh)
			{
				mPlayerSound.FailToPickup();
			
				return false;
			}
			else
			{
				// Play animation
				mPlayerAnimationMgr.PlayAnimation( PlayerAnimationManager.PlayerAnimation.PickupSwipe, 1.0f);
				pickupCooldown = mPlayerAnimationMgr.GetAnimationState( PlayerAnimationManager.PlayerAnimation.PickupSwipe).length;
				// The flesh is granted halfway through the swipe, while the cooldown covers the
				// whole swipe. That way another Use cannot start a second pickup before hasFlesh
				// becomes true. With a 1.2 second swipe, the flesh arrives at 0.6 seconds.
				StartCoroutine(waitFleshPickup(fW, fI));
				return true;
			}
		}
	}
	
	IEnumerator waitFleshPickup(FleshWeapon fleshWeapon, FleshItem fleshItem)
	{
		yield return new WaitForSeconds( mPlayerAnimationMgr.GetAnimationState( PlayerAnimationManager.PlayerAnimation.PickupSwipe).length / 2.0f );	// timed for when the arm has initiated the pickup (half the pickup animation)
		
		mPlayerSound.PickupFlesh();
		
		fleshWeapon.hasFlesh = true;
		mWeaponSelect.SwitchWeapon(WeaponSelect.weapon.Flesh, true);
		fleshWeapon.SetLimbType(fleshItem.fleshType);
		//destroy the trigger and the visual item
		Destroy(fleshItem.gameObject.transform.parent.gameObject);
	}
	
	private bool PickupLetter(PickupTrigger pU)
	{
		Letter letter = pU.GetComponent<Letter>();
		
		// letter is not shown on the screen yet
		if(!letter.ShowingLetter)
		{
			// Pickup flare and letter
			pU.PickUp(false);
			letter.ShowLetter();
			
			// Play sound
			mPlayerSound.PickupLetter();
		}
		else // letter is shown so hit mouse again to hide the letter
		{
			letter.HideLetter();
		}
		// Showing and hiding both count as a pickup, so the indicator rewinds either way. No
		// cooldown is set, so each Use press toggles the letter.
		return true;
	}
	
	
	private void firstPickupInitiate()
	{
		// Update calls this every frame while a tutorial flag and its matching initiate flag are
		// both set. Clearing the tutorial flag here is what stops it from running again. If
		// lookDownAtSelfTime is zero or less, nothing happens and the tutorial flags stay set.
		if(Persistance.playFirstBulletTutorial || Persistance.playFirstFlareTutorial)
		{
			// Can only tilt if it has time
			if(lookDownAtSelfTime > 0)
			{
				// Controls stay off for the whole tilt; pickupFirstTilt turns them back on at the
				// end of the up phase.
				mPlayer.ToggleControls(false);
				mTimeCounter = 0.0f;
				
				if(mInitiateFlareLookDown)
					Persistance.playFirstFlareTutorial = false;
				if(mInitiateBulletLookDown)
					Persistance.playFirstBulletTutorial = false;
				
				mDoTiltDown = true;
				mStartEularRotation = mNeck.localEulerAngles;
				// Pitch is the negated MouseLook.minimumY, so the view tilts to the lowest angle
				// mouse look allows; with minimumY -60 the end pitch is 60. Yaw is kept and roll
				// is zeroed.
				mEndEularRotation = new Vector3( -mNeck.GetComponent<MouseLook>().minimumY,	mNeck.localEulerAngles.y, 0);
				
				// start pickupFirstTilt
				pickupFirstTilt();
			}
		}
	}
	
	/// <summary>
	/// Runs one phase per frame: down, then wait, then up. Each phase ends by clearing its own
	/// flag, setting the next one and zeroing mTimeCounter. In the frame the tilt starts,
	/// firstPickupInitiate calls this and Update calls it again, so that frame adds deltaTime
	/// twice.
	/// </summary>
	private void pickupFirstTilt()
	{
		if(mDoTiltDown)
		{
			// Adding to the counter
			mTimeCounter += Time.deltaTime;
			
			float calc = mTimeCounter / lookDownAtSelfTime;
			mNeck.localEulerAngles = Vector3.Lerp( mStartEularRotation, mEndEularRotation, calc);
			
			// Check if the time is done
			if(calc > 1.0f)
			{
				mDoTiltDown = false;
				mDoTiltWait = true;
				mTimeCounter = 0.0f;
			}
		}
		else if(mDoTiltWait)
		{
			mTimeCounter += Time.deltaTime;
			
			// The wait phase lasts half of lookDownAtSelfMiddleWaitTime; with 2 seconds set, the
			// view holds for 1 second before tilting back.
			float calc = mTimeCounter / (lookDownAtSelfMiddleWaitTime *0.5f);
			// the position does not wait, the time does
			
			// Check if the time is done
			if(calc > 1.0f)
			{
				mDoTiltWait = false;
				mDoTiltUp = true;
				mTimeCounter = 0.0f;
			}
		}
		else if(mDoTiltUp)
		{
			// Adding to the counter
			mTimeCounter += Time.deltaTime;
			
			float calc = mTimeCounter / lookDownAtSelfTime;
			// Vector3.Lerp clamps its factor to 1, so the last frame puts the neck exactly back on
			// mStartEularRotation before controls return.
			mNeck.localEulerAngles = Vector3.Lerp( mEndEularRotation, mStartEularRotation, calc);

			// Check if the time is done
			if(calc > 1.0f)
			{
				mDoTiltUp = false;
				// Controls come back only after the neck is restored, because re-enabling
				// recalibrates MouseLook to the neck's current rotation.
				mPlayer.ToggleControls(true);
				mTimeCounter = 0.0f;
			}
		}
	}
}
