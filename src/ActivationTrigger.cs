using UnityEngine;

/// <summary>
/// Activation trigger, if the Player triggers this trigger the objects attached to this script will activate
/// </summary>
public class ActivationTrigger : AbstractTrigger
{

		public GameObject[] gameObjectsToActivate;

		/// <summary>
		/// Dirty, but It does tho what its supposed to do...
		/// </summary>
		private bool mSpawnPrefab;
		
		void Start ()
		{

				mSpawnPrefab = false;
		}

		void Update ()
		{
		
				// Destruction waits for the next Update after activation. The flag is set only if
				// at least one non-null object was activated, so a list of nulls leaves the
				// trigger in place.
				if (mSpawnPrefab) {
						mSpawnPrefab = false;
						Destroy (this.gameObject);
				}
		
		}

		public override void DoOnTrigger (Collider trigger)
		{
		
				foreach (GameObject go in gameObjectsToActivate) {
						if(go != null){
								go.SetActiveRecursively (true);
								mSpawnPrefab = true;
						}
				}
		}


		void OnDrawGizmos ()
		{
				Gizmos.color = new Color (1.0f, 0.5f, 0.0f);

				foreach (GameObject go in gameObjectsToActivate) {

						if (go != null) {
								Gizmos.DrawLine (transform.position, go.transform.position);
						}
				}



				// Requires a BoxCollider on this object.
				Gizmos.DrawWireCube (transform.position, gameObject.GetComponent<BoxCollider> ().size);
		}
}
