// Stand-in for Unity's Standard Assets CharacterMotor (with the project's ToggleCanControl and AdjustSpeed messages):
// moves the CharacterController with the "Horizontal" / "Vertical" axes at its speed while it can control.
using UnityEngine;

public class CharacterMotor : MonoBehaviour {
	public bool canControl = true;
	public float movementSpeed = 6f;

	void ToggleCanControl (bool value) {
		canControl = value;
	}

	void AdjustSpeed (float speed) {
		movementSpeed = speed;
	}

	void Update () {
		if(!canControl)
			return;
		Vector3 direction = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		if(direction.sqrMagnitude > 1)
			direction.Normalize();
		GetComponent<CharacterController>().SimpleMove(transform.rotation * direction * movementSpeed);
	}
}
