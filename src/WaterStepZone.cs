/*
 * Tracks when the player or an enemy is inside this trigger volume by setting a flag on its sound
 * manager on enter and clearing it on exit. The player's manager is looked up once in Start by the
 * Player tag. An enemy's manager is fetched from the colliding object each time.
 */
using UnityEngine;

public class WaterStepZone : MonoBehaviour {
	
	private PlayerSoundManager mPlayerSoundMgr;
	
	void Start () {
		GameObject player = GameObject.FindGameObjectWithTag("Player"); 
		mPlayerSoundMgr = player.GetComponent<PlayerSoundManager>();
	}
	
	void OnTriggerEnter (Collider col) {
		if( col.gameObject.tag == "Player" ) {
			mPlayerSoundMgr.WalkInWater = true;
		} else if( col.gameObject.tag == "Enemy" ) {
			EnemySoundManager soundManager = col.gameObject.GetComponent<EnemySoundManager>();
			soundManager.WaterStep = true;
		}
	}
	
	void OnTriggerExit (Collider col) {
		if( col.gameObject.tag == "Player" ) {
			mPlayerSoundMgr.WalkInWater = false;
		} else if( col.gameObject.tag == "Enemy" ) {
			EnemySoundManager soundManager = col.gameObject.GetComponent<EnemySoundManager>();
			soundManager.WaterStep = false;
		}
	}
	
	/// <summary>
	/// Draws the zone in the scene view as a wire cube the size of the BoxCollider.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.color = new Color( 0.2f, 0.5f, 0.6f );
    	Gizmos.DrawWireCube(transform.position, gameObject.GetComponent<BoxCollider>().size);
	}
}
