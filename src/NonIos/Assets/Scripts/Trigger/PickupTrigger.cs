/*
 * A pickup collected by calling PickUp. With probabilityToTrigger it calls DoOnTrigger on each
 * listed trigger directly with the player's collider, skipping their own tag, chance and count
 * checks. When destroy is set, its children hide at frame 13 of the PickupSwipe animation. Flare
 * and bullet pickups reappear after itemRespawnTime.
 */
using UnityEngine;
using System.Collections;

public class PickupTrigger : MonoBehaviour {
	
	public float probabilityToTrigger = 1.0f;
	public GameObject[] triggersToActivate;

	public float itemRespawnTime;
	private float mPickedUpTime;
	private float mSwipeFrameTime;
	private PlayerAnimationManager mPlayerAnimMgr;
	
	// Use this for initialization
	void Start () {
		mPickedUpTime = 0;
		mPlayerAnimMgr = GameObject.FindWithTag("Player").GetComponent<PlayerAnimationManager>();
	}
	
	// Update is called once per frame
	void Update () {
		if(itemRespawnTime > 0){
			if(gameObject.tag == "PickupFlare" || gameObject.tag == "PickupBullet"){
				// An mPickedUpTime of 0 means the item is showing. For example, if it is picked up
				// at 50 s with a 20 s respawn, it reappears on the first frame after 70 s.
				if(mPickedUpTime > 0 && (mPickedUpTime + itemRespawnTime) < Time.time){
					togglePickupableItem(true);
				}
			}
		}
	}

	void initSwipeTime(){
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		PlayerAnimationManager playerAnimManager = player.GetComponent<PlayerAnimationManager> ();
		// Converts frame 13 into seconds; at 30 fps this is about 0.433 s.
		mSwipeFrameTime =  13.0f / (playerAnimManager.GetAnimationState (PlayerAnimationManager.PlayerAnimation.PickupSwipe).clip.frameRate);
	}

	public void PickUp(bool destroy){


		// The integer roll is 0 to 99, so 1.0 always passes, 0 never passes and 0.25 passes on 0
		// to 24.
		if (Random.Range(0, 100) < probabilityToTrigger * 100){

			if(triggersToActivate.Length > 0){
				GameObject go = GameObject.FindWithTag("Player");

				foreach(GameObject t in triggersToActivate){
						
					if(t != null){
						t.GetComponent<AbstractTrigger>().DoOnTrigger(go.collider);
					}
				}
			}
		}

		if(destroy){
			StartCoroutine(hideItemAtGrabTime());
		}
	}

	IEnumerator hideItemAtGrabTime ()
	{

		// The swipe delay is looked up on first use and cached; 0 marks it as not yet computed.
		if (mSwipeFrameTime == 0) {
			initSwipeTime();
		}
		
		yield return new WaitForSeconds (mSwipeFrameTime);

		togglePickupableItem(false);


		mPlayerAnimMgr.RewindPickupIndicator();
		
	}

	void togglePickupableItem(bool enabled){
		for (int i = 0; i < gameObject.transform.childCount; i++) {
			
			gameObject.transform.GetChild (i).gameObject.SetActiveRecursively (enabled);
			
		}

		if(enabled){
			mPickedUpTime = 0;
		}else{
			// The pickup time starts the respawn countdown that Update checks.
			mPickedUpTime = Time.time;
		}
	}

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.cyan;
		
		if (triggersToActivate.Length > 0) {
			foreach (GameObject go in triggersToActivate) {
				
				if (go != null) {
					Gizmos.DrawLine (transform.position, go.transform.position);
				}
				
			}
		}



	}
}
