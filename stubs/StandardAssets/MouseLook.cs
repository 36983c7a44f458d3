// Stand-in for Unity's Standard Assets MouseLook (as the project adapted it, with SetRotation):
// turns its transform with the "Mouse X" / "Mouse Y" axes, in degrees times the sensitivity.
using UnityEngine;

public class MouseLook : MonoBehaviour {
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 1f;
	public float sensitivityY = 1f;
	public float minimumY = -60f;
	public float maximumY = 60f;

	private float mRotationX;
	private float mRotationY;

	void Start () {
		SetRotation();
	}

	void Update () {
		if(axes != RotationAxes.MouseY)
			mRotationX += Input.GetAxis("Mouse X") * sensitivityX;
		if(axes != RotationAxes.MouseX)
			mRotationY = Mathf.Clamp(mRotationY + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
		transform.localEulerAngles = new Vector3(-mRotationY, mRotationX, 0);
	}

	// Takes the transform's present rotation as the starting point.
	public void SetRotation () {
		Vector3 angles = transform.localEulerAngles;
		mRotationX = angles.y;
		mRotationY = -(angles.x > 180f ? angles.x - 360f : angles.x);
	}
}
