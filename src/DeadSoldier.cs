using UnityEngine;

public class DeadSoldier : MonoBehaviour {
	// One per flesh object of WeaponSelect.fleshGameObjects, same order
	public enum limbTypes { leftArm, rightArm, leftLeg, rightLeg }
}
