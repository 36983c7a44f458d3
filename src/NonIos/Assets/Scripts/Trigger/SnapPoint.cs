/*
 * Has no members; its only effect is being attached to an object.
 */
using UnityEngine;

public class SnapPoint : MonoBehaviour {
	
}
