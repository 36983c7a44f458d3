/*
 * At start, spawns the rocks prefab at the "Rockslide/Rocks" child and keeps the "Rockslide/Board"
 * child. On trigger it turns the board's collider into a trigger, so the board no longer
 * physically blocks anything, and plays a random falling-stones clip.
 */
using UnityEngine;

public class FallingRocksTrigger : AbstractTrigger {
	
	public GameObject rocksPrefab;
	public AudioSource rocksAudioSource;
	public AudioClip[] fallingStonesSound;

	private GameObject mBoard;
	// Use this for initialization
	void Start () {
		Transform spawnLocation = transform.FindChild("Rockslide/Rocks");

		Instantiate(rocksPrefab, spawnLocation.position, spawnLocation.rotation);
		mBoard = transform.FindChild("Rockslide/Board").gameObject;
	}

	public override void DoOnTrigger(Collider trigger){

		mBoard.collider.isTrigger = true;
		playRandomSoundOnSource(rocksAudioSource, fallingStonesSound);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	protected void playRandomSoundOnSource(AudioSource source, AudioClip[] soundDB){
		// The integer Random.Range excludes its upper bound, so the index is always within 0 to
		// Length-1; an empty array cannot be indexed.
		source.PlayOneShot(soundDB[Random.Range(0, soundDB.Length)]);
	}


	
	void OnDrawGizmos () {
		Gizmos.color = Color.green;
		Gizmos.DrawLine(transform.position, transform.GetChild(0).transform.position);
		Gizmos.DrawSphere(transform.GetChild(0).transform.position, 0.2f);

		BoxCollider[] boxColliders = GetComponentsInChildren<BoxCollider>();

		foreach(BoxCollider bc in boxColliders){
			Gizmos.DrawWireCube(bc.transform.position, bc.size);
		}
	}
}
