/*
 * Counts the flare's burn time down each frame while keeping linked lists between itself and the
 * EnemyVariables of Enemy-tagged colliders inside its trigger. At burnout it leaves every such
 * raptor's flares list before destroying its object.
 */
using UnityEngine;
using System.Collections.Generic;

// A burning flare; raptors within its trigger are scared by it until it burns out
public class FlareItem : MonoBehaviour {
	
	public float burnTime;
	
	private List<EnemyVariables> mRaptors = new List<EnemyVariables>();
	
	void Update () {
		burnTime -= Time.deltaTime;
		
		if(burnTime <= 0) {
			foreach(EnemyVariables raptor in mRaptors) {
				// A raptor destroyed in the meantime compares equal to null under Unity's
				// equality, so it is skipped.
				if(raptor != null)
					raptor.flares.Remove(this);
			}
			mRaptors.Clear();
			
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter (Collider col) {
		if(col.tag != "Enemy")
			return;
		
		EnemyVariables raptor = col.GetComponent<EnemyVariables>();
		if(!raptor.flares.Contains(this))
			raptor.flares.Add(this);
		
		if(!mRaptors.Contains(raptor))
			mRaptors.Add(raptor);
	}
	
	void OnTriggerExit (Collider col) {
		if(col.tag != "Enemy")
			return;
		
		EnemyVariables raptor = col.GetComponent<EnemyVariables>();
		raptor.flares.Remove(this);
		mRaptors.Remove(raptor);
	}
}
