/*
 * When triggered, instantiates the enemy prefab at the position and rotation of this object's
 * first child. On the next Update it gives the new enemy the spawn state and waypoint list, then
 * destroys the trigger.
 */
using UnityEngine;

public class EnemySpawnTrigger : AbstractTrigger
{
		public GameObject enemyPrefabToSpawn;
		public Waypoint[] wayPointList;
		public AiStateMachine.State spawnState;

		private bool mSpawnEnemy;
		private GameObject mNewEnemy;
		private AiStateMachine mAi;

		// Use this for initialization
		void Start ()
		{
				mSpawnEnemy = false;
		}
	
		public override void DoOnTrigger (Collider trigger)
		{
				mNewEnemy = (GameObject)Instantiate (enemyPrefabToSpawn, transform.GetChild (0).transform.position, transform.GetChild (0).transform.rotation);
				mAi = mNewEnemy.GetComponent<AiStateMachine> ();
				mSpawnEnemy = true;
		
		}

		void Update ()
		{
		
				// The enemy is configured here rather than in DoOnTrigger, and the trigger is
				// destroyed in the same step, so this runs once.
				if (mSpawnEnemy) {
						mAi.NextState = spawnState;
						mAi.wayPointList = wayPointList;
						Destroy (this.gameObject);
				}
		
		}


		void OnDrawGizmos ()
		{
				Gizmos.color = Color.green;

				Gizmos.DrawLine (transform.position, transform.GetChild (0).transform.position);

		
				Gizmos.DrawWireCube (transform.position, gameObject.GetComponent<BoxCollider> ().size);
				Gizmos.DrawSphere (transform.GetChild (0).transform.position, 0.2f);
		}
}
