/*
 * When triggered, adds itself once to the enemyTriggers list of each listed enemy's
 * EnemyVariables. With removeOtherTriggersFromRaptor set, it also removes this trigger's enemies
 * from the enemies array of every object tagged EnemyTrigger. That includes this object if it
 * carries the tag.
 */
using UnityEngine;

public class EnemyTrigger : AbstractTrigger
{

		public enum TriggerModes
		{
				Hunt,
				HuntFast,
				Roaming,
				RoamingFast,
				ScareHunt,
				ScareRoam
		}

		public GameObject[] enemies;
		public bool removeOtherTriggersFromRaptor;
		public TriggerModes modeTrigger;

		public override void DoOnTrigger (Collider trigger)
		{


				foreach (GameObject enemy in enemies) {

						if (enemy == null) {
							continue;
						}


						var etl = enemy.GetComponent<EnemyVariables> ().enemyTriggers;

						// The Contains check keeps repeated triggering from adding duplicate
						// entries.
						if (!etl.Contains (this)) {
								etl.Add (this);
						}

						if (removeOtherTriggersFromRaptor) {
								GameObject[] TriggersToBeRemoved = GameObject.FindGameObjectsWithTag ("EnemyTrigger");
			
								foreach (GameObject GO in TriggersToBeRemoved) {
										EnemyTrigger ET = GO.GetComponent<EnemyTrigger> ();
				
										// The array is copied into a list so the matching enemies
										// can be removed and a shorter array rebuilt.
										System.Collections.Generic.List<GameObject> GameObjects = new System.Collections.Generic.List<GameObject> ();
				
										foreach (GameObject go in ET.enemies) {
												GameObjects.Add (go);
										}
				
										foreach (GameObject go in enemies) {
												GameObjects.Remove (go);
										}
				
										ET.enemies = GameObjects.ToArray ();
								}
						}
				}
		}

		void OnDrawGizmos ()
		{
				Gizmos.color = Color.yellow;

				foreach (GameObject go in enemies) {

						if (go != null) {
								Gizmos.DrawLine (transform.position, go.transform.position);
						}
				}



				Gizmos.DrawWireCube (transform.position, gameObject.GetComponent<BoxCollider> ().size);
		}
}
