using UnityEngine;

public static class MathUtils {
	
	// A random point inside the box of the collider
	public static Vector3 RandomPositionInCube(BoxCollider box) {
		Vector3 half = box.size / 2f;
		Vector3 local = box.center + new Vector3(Random.Range(-half.x, half.x), Random.Range(-half.y, half.y), Random.Range(-half.z, half.z));
		
		// The local point is turned by the box's rotation before the position is added; the
		// transform's scale is not applied.
		return box.transform.position + box.transform.rotation * local;
	}
	
	// A random point in the XZ circle around centre, keeping centre's height
	public static Vector3 RandomPositionInCircle(float radius, Vector3 centre) {
		Vector3 offset = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up) * Vector3.forward;
		
		// The distance is uniform in the radius, so points gather near the centre instead of
		// spreading evenly over the area.
		return centre + offset * Random.Range(0f, radius);
	}
	
	// 1 when from looks straight at to, -1 when it looks away
	public static float DotBetweenGameObjects(GameObject from, GameObject to) {
		Vector3 direction = (to.transform.position - from.transform.position).normalized;
		
		return Vector3.Dot(from.transform.forward, direction);
	}
	
	// True when nothing on the layerMask stands between from and to (XZ plane, at from's height), or what stands there carries the tag
	public static bool LinecastHitTestXZPlane(GameObject from, GameObject to, string tag, int layerMask) {
		Vector3 start = from.transform.position;
		Vector3 end = new Vector3(to.transform.position.x, start.y, to.transform.position.z);
		Vector3 direction = end - start;
		float distance = direction.magnitude;
		
		RaycastHit hit;
		// The ray ends at the target's distance, so colliders behind the target do not count.
		if(Physics.Raycast(start, direction.normalized, out hit, distance, layerMask)) {
			return hit.collider.tag == tag;
		}
		
		return true;
	}
}
