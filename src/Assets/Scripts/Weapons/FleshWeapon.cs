using UnityEngine;

public class FleshWeapon : MonoBehaviour {
	
	// Sound clips
	public AudioSource selectAudioSource;
	public AudioClip select;
	
	// The limb the player holds
	public bool hasFlesh;
	public DeadSoldier.limbTypes fleshType;
	
	// The CutFlesh dropped into the world and how far in front of the player it falls
	public GameObject fleshPrefab;
	public float dropDistance;
	
	// Private variables
	private GameObject mPlayerGO;
	private WeaponSelect mWeapon;
	
	private void Start() {
		mPlayerGO = GameObject.FindGameObjectWithTag("Player");
		mWeapon = transform.parent.GetComponent<WeaponSelect>();
	}
	
	public void WeaponSelected(bool playAudio) {
		if(playAudio) {
			selectAudioSource.PlayOneShot(select);
		}
		SetLimbType(fleshType);
		mWeapon.ChangingWeapon = false;
	}
	
	// Shows the held limb, hides the others
	public void SetLimbType(DeadSoldier.limbTypes type) {
		fleshType = type;
		for(int i=0; i < mWeapon.fleshGameObjects.Length; i++) {
			mWeapon.fleshGameObjects[i].SetActiveRecursively(i == (int)type);
		}
	}
	
	// The held limb falls at the player's feet, for the raptors to eat
	public void DropFlesh() {
		if(!hasFlesh)
			return;
		
		Vector3 position = mPlayerGO.transform.position + mPlayerGO.transform.forward * dropDistance;
		
		RaycastHit hit;
		int groundLayerMask = 1 << 14; // Immovable
		if(Physics.Raycast(position + Vector3.up, Vector3.down, out hit, 10f, groundLayerMask)) {
			position = hit.point;
		}
		
		GameObject flesh = Instantiate(fleshPrefab, position, mPlayerGO.transform.rotation) as GameObject;
		flesh.GetComponentInChildren<FleshItem>().fleshType = fleshType;
		
		hasFlesh = false;
		foreach(GameObject fleshGameObject in mWeapon.fleshGameObjects) {
			fleshGameObject.SetActiveRecursively(false);
		}
	}
}
