/*
 * When triggered, instantiates prefabToSpawn at the position and rotation of this object's first
 * child, then destroys itself on the next Update. The gizmos mark that child as the spawn point.
 */
using UnityEngine;

public class PrefabSpawnTrigger : AbstractTrigger {
	
	public GameObject prefabToSpawn;
	
	private bool mSpawnPrefab;
	
	void Start () {
		mSpawnPrefab = false;
	}
	
	public override void DoOnTrigger(Collider trigger){
		
		Instantiate(prefabToSpawn, transform.GetChild(0).transform.position, transform.GetChild(0).transform.rotation);
		mSpawnPrefab = true;

		
	}
	
	
	
	void Update(){
		// Destruction waits for Update instead of happening inside the trigger callback.
		if(mSpawnPrefab){
			mSpawnPrefab = false;
			Destroy(this.gameObject);
		}
		
	}
	
	
	void OnDrawGizmos () {
		Gizmos.color = Color.green;

		
		Gizmos.DrawLine(transform.position, transform.GetChild(0).transform.position);
		
		Gizmos.DrawWireCube(transform.position, gameObject.GetComponent<BoxCollider>().size);
		Gizmos.DrawSphere(transform.GetChild(0).transform.position, 0.2f);
	}
}
