/*
 * Keeps the player's playerGas list current: this gas volume adds itself when the player enters
 * and removes itself when the player leaves.
 */
using UnityEngine;

public class MustardGas : MonoBehaviour
{
		
		void OnDrawGizmos ()
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireCube (transform.position, gameObject.GetComponent<BoxCollider> ().size);
		}
	
	void OnTriggerEnter(Collider other){

		if(other.CompareTag("Player")){

			other.GetComponent<Player>().playerGas.Add(this);
		}
		
	}
	void OnTriggerExit(Collider other){
		
		if(other.CompareTag("Player")){
			
			other.GetComponent<Player>().playerGas.Remove(this);
		}
		
	}
}
