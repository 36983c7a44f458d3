using UnityEngine;
using System.Collections.Generic;

// Everything the raptor's states and transitions share
public class EnemyVariables : MonoBehaviour {
	
	// Filled by triggers and items, possibly before Start
	public List<EnemyTrigger> enemyTriggers = new List<EnemyTrigger>();
	public List<FlareItem> flares = new List<FlareItem>();
	public List<FleshItem> flesh = new List<FleshItem>();
	
	public int damageTaken;
	public int enemyCurrentHealth;
	public bool playerInAttackRange;
	
	// Line of sight
	public GameObject[] aiEyes;
	public bool debugLOS;
	public int aggroLayerMask = (1 << 8) | (1 << 14); // Terrain | Immovable
	
	public FleshItem CurrentFlesh { get; set; }
	
	void Start () {
		enemyCurrentHealth = GetComponent<AiStateMachine>().enemyMaxHealth;
	}
	
	public void TakeDamage(int damage) {
		damageTaken += damage;
	}
	
	public void ResetDamageTaken() {
		damageTaken = 0;
	}
	
	// The attack trigger is a child collider; its messages reach the rigidbody root
	void OnTriggerEnter (Collider other) {
		if(other.tag == "Player")
			playerInAttackRange = true;
	}
	
	void OnTriggerExit (Collider other) {
		if(other.tag == "Player")
			playerInAttackRange = false;
	}
}
