// Stands in for the Unity engine API: Transform (hierarchy, local and world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentRef != null ? parentRef.TransformPoint(localPos) : localPos; }
			set { localPos = parentRef != null ? parentRef.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return parentRef != null ? parentRef.rotation * localRot : localRot; }
			set { localRot = parentRef != null ? Quaternion.Inverse(parentRef.rotation) * value : value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return parentRef != null ? Vector3.Scale(parentRef.lossyScale, localScl) : localScl; } }

		/// <summary>
		/// These are getters only in this stub; in Unity, forward, right and up can also be set,
		/// which turns the transform to face the given direction.
		/// </summary>
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		#region Hierarchy

		// Setting the parent keeps the world position, rotation and scale, as in Unity.
		public Transform parent
		{
			get { return parentRef; }
			set { SetParent(value); }
		}

		void SetParent(Transform newParent)
		{
			if (newParent == parentRef) return;
			for (Transform t = newParent; t != null; t = t.parentRef)
				if (t == this) return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			bool was = gameObject.activeInHierarchy;
			if (parentRef != null) parentRef.children.Remove(this);
			parentRef = newParent;
			if (newParent != null) newParent.children.Add(this);
			position = p;
			rotation = r;
			Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
			localScl = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			if (!gameObject.isAsset) Engine.ActivationChanged(gameObject, was);
		}

		internal void SetParentRaw(Transform newParent)
		{
			parentRef = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentRef != null) t = t.parentRef;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		// Path of child names ("A/B"); inactive children are found too.
		public Transform Find(string name)
		{
			GameObject go = Engine.FindPath(this, name);
			return go != null ? go.transform : null;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		#endregion

		#region Space conversion

		public Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; t != null; t = t.parentRef)
				p = t.localRot * Vector3.Scale(t.localScl, p) + t.localPos;
			return p;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentRef != null) p = parentRef.InverseTransformPoint(p);
			p = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(Div(p.x, localScl.x), Div(p.y, localScl.y), Div(p.z, localScl.z));
		}

		static float Div(float a, float b) { return b != 0f ? a / b : 0f; }

		#endregion

		#region Movement

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		#endregion
	}
}
