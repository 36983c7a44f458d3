using UnityEngine;

// Swings the raptor's tail to the side it turns to
public class Tail : MonoBehaviour {
	
	public enum TailAnimation { Left, Right }
	
	public Transform tailBone;
	public float maxTailAngle;
	
	private bool mTailOn = false;
	
	public void DoTailAnimation(TailAnimation side, float angle) {
		if(!mTailOn || tailBone == null)
			return;
		
		if(angle > maxTailAngle)
			angle = maxTailAngle;
		
		if(side == TailAnimation.Left)
			angle = -angle;
		
		tailBone.localEulerAngles = new Vector3(0, angle, 0);
	}
	
	public void ToggleTail(bool on) {
		mTailOn = on;
		
		// Straighten the tail again
		if(!on && tailBone != null)
			tailBone.localEulerAngles = Vector3.zero;
	}
}
