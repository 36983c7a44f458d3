/*
 * When triggered, destroys every non-null listed object, first resetting the AiMover extra cost on
 * those tagged Enemy, and then destroys itself, so it acts once.
 */
using UnityEngine;

public class EnemyDespawnTrigger : AbstractTrigger {

	public GameObject[] enemies;

	public override void DoOnTrigger(Collider trigger){
		foreach(GameObject go in enemies){
			if(go == null) continue;
			if(go.tag == "Enemy") go.GetComponent<AiMover>().ResetExtraCost();
			Destroy(go);
		}
		Destroy(gameObject);
	}

	void OnDrawGizmos () {
		Gizmos.color = Color.red;


		foreach(GameObject go in enemies){

			if(go != null){
				Gizmos.DrawLine(transform.position, go.transform.position);
			}
		}



		Gizmos.DrawWireCube(transform.position, gameObject.GetComponent<BoxCollider>().size);
	}
}
