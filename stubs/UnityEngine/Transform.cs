// Stand-in for Unity's UnityEngine.Transform and RectTransform (engine not available here): local position, scale
// and Euler rotation, parent and children, world position through the parents' positions and scales.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal List<Transform> mChildren = new List<Transform>();
		Transform mParent;
		Vector3 mLocalPosition = Vector3.zero;
		Vector3 mLocalScale = Vector3.one;
		Vector3 mLocalEulerAngles = Vector3.zero;

		internal void CopyFrom(Transform other)
		{
			mLocalPosition = other.mLocalPosition;
			mLocalScale = other.mLocalScale;
			mLocalEulerAngles = other.mLocalEulerAngles;
			mParent = other.mParent;
			if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(other)] = this;
			mChildren = other.mChildren;
			foreach (Transform child in mChildren) child.mParent = this;
		}

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 localEulerAngles { get { return mLocalEulerAngles; } set { mLocalEulerAngles = value; } }

		public Vector3 eulerAngles
		{
			// Parent and child angles are added per axis, whereas Unity composes rotations. The
			// two agree only when every turn is about one axis.
			get { return mParent == null ? mLocalEulerAngles : mParent.eulerAngles + mLocalEulerAngles; }
			set { mLocalEulerAngles = mParent == null ? value : value - mParent.eulerAngles; }
		}

		public Vector3 lossyScale
		{
			get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
		}

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		/// <summary>
		/// Rotation is ignored here: a point is only scaled and offset. Unity's TransformPoint also
		/// rotates it, so position under a rotated parent differs from Unity.
		/// </summary>
		public Vector3 TransformPoint(Vector3 local) { return position + Vector3.Scale(lossyScale, local); }
		public Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 s = lossyScale;
			Vector3 d = world - position;
			return new Vector3(s.x == 0f ? 0f : d.x / s.x, s.y == 0f ? 0f : d.y / s.y, s.z == 0f ? 0f : d.z / s.z);
		}

		public void Rotate(Vector3 eulers) { mLocalEulerAngles += eulers; }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		#region Hierarchy

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == mParent) return;
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 worldPosition = position;
			Vector3 worldScale = lossyScale;
			// as Unity's: a parent being destroyed still lets its child go
			if ((object)mParent != null) mParent.mChildren.Remove(this);
			mParent = newParent;
			if (newParent != null) newParent.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				mLocalScale = new Vector3(ps.x == 0f ? 0f : worldScale.x / ps.x, ps.y == 0f ? 0f : worldScale.y / ps.y, ps.z == 0f ? 0f : worldScale.z / ps.z);
			}
			bool isActive = gameObject.activeInHierarchy;
			if (!wasActive && isActive) EngineLoop.Awaken(gameObject);
			else if (wasActive && !isActive) EngineLoop.Deactivate(gameObject);
		}

		internal void DetachFromParent()
		{
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = null;
		}


		// "a/b/c": a path of child names below this transform
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.mChildren)
					if (child.name == part) { next = child; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}


		#endregion
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		/// <summary>
		/// The rect follows sizeDelta and pivot alone. In Unity that holds only when the anchors
		/// meet at one point.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
	}
}
