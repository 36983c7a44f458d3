using UnityEngine;
using System.Collections.Generic;

// A piece of flesh raptors eat; sits on the child of a CutFlesh root (which has the rigidbody)
public class FleshItem : MonoBehaviour {
	
	public bool isBeingEaten;
	public DeadSoldier.limbTypes fleshType;
	public float timeToEat;		// used up by the EatFleshState
	
	private List<EnemyVariables> mRaptors = new List<EnemyVariables>();
	
	void Update () {
		if(timeToEat <= 0) {
			foreach(EnemyVariables raptor in mRaptors) {
				if(raptor != null)
					raptor.flesh.Remove(this);
			}
			mRaptors.Clear();
			
			// The whole flesh is eaten
			Destroy(transform.parent.gameObject);
		}
	}
	
	void OnTriggerEnter (Collider col) {
		if(col.tag != "Enemy")
			return;
		
		EnemyVariables raptor = col.GetComponent<EnemyVariables>();
		if(!raptor.flesh.Contains(this))
			raptor.flesh.Add(this);
		
		if(!mRaptors.Contains(raptor))
			mRaptors.Add(raptor);
	}
	
	void OnTriggerExit (Collider col) {
		if(col.tag != "Enemy")
			return;
		
		EnemyVariables raptor = col.GetComponent<EnemyVariables>();
		raptor.flesh.Remove(this);
		mRaptors.Remove(raptor);
	}
}
