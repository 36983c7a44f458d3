// Stand-in for Unity 3.x's engine (UnityEngine): the transform hierarchy (position and rotation, no scale).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> mChildren = new List<Transform>();
		Transform mParent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent {
			get { return mParent; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (!ReferenceEquals(mParent, null))
					mParent.mChildren.Remove(this);
				mParent = value;
				if (!ReferenceEquals(value, null))
					value.mChildren.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root { get { return ReferenceEquals(mParent, null) ? this : mParent.root; } }

		public Vector3 position {
			// Parent scale plays no part here, unlike Unity, where a child's world position is
			// scaled by its parents' scale.
			get { return ReferenceEquals(mParent, null) ? localPosition : mParent.position + mParent.rotation * localPosition; }
			set { localPosition = ReferenceEquals(mParent, null) ? value : Quaternion.Inverse(mParent.rotation) * (value - mParent.position); }
		}

		public Quaternion rotation {
			get { return ReferenceEquals(mParent, null) ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = ReferenceEquals(mParent, null) ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public int childCount { get { return mChildren.Count; } }
		public int GetChildCount() { return mChildren.Count; }
		public Transform GetChild(int index) { return mChildren[index]; }

		// "a/b" walks down by child names.
		public Transform FindChild(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.mChildren.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}
	}
}
