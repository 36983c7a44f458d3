using UnityEngine;

// The outro's player runs forward on his own
public class OutroPlayer : MonoBehaviour {
	
	public float movementSpeed;
	
	private CharacterController mController;
	
	void Start () {
		mController = GetComponent<CharacterController>();
	}
	
	void Update () {
		mController.SimpleMove(transform.forward * movementSpeed);
	}
}
