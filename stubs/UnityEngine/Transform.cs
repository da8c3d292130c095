// Stand-in for the Unity engine's Transform and RectTransform
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

	public class Transform : Component, IEnumerable
	{
		Transform parent_;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal IEnumerable<Transform> Children() { return children.ToList(); }
		internal void CopyLocal(Transform t) { localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale; (this as RectTransform)?.CopyRect(t as RectTransform); }
		internal void MoveChildrenTo(Transform t)
		{
			foreach (Transform c in Children()) c.SetParentInternal(t);
			if (parent_ != null) { int i = parent_.children.IndexOf(this); parent_.children[i] = t; t.parent_ = parent_; }
		}

		public Transform parent { get { return parent_; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parent_ != null) t = t.parent_; return t; } }
		public int childCount { get { return children.Count; } }

		internal void SetParentInternal(Transform p)
		{
			if (parent_ != null) parent_.children.Remove(this);
			parent_ = p;
			if (p != null) p.children.Add(this);
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parent_) return;
			for (Transform t = p; t != null; t = t.parent_) if (t == this) return;
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			SetParentInternal(p);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasActive != gameObject.activeInHierarchy && gameObject.awoken) gameObject.PropagateActive(gameObject.activeInHierarchy);
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}
		public int GetSiblingIndex() { return parent_ == null ? 0 : parent_.children.IndexOf(this); }
		/// <summary>
		/// A transform with no parent is never reordered here, and GetSiblingIndex gives it 0. In
		/// Unity, root objects keep an order among the scene's roots.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (parent_ == null) return;
			parent_.children.Remove(this);
			parent_.children.Insert(Math.Max(0, Math.Min(index, parent_.children.Count)), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Transform Find(string n)
		{
			string[] parts = n.Split('/');
			Transform t = this;
			foreach (string part in parts)
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 position
		{
			get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
			set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
			set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get { Vector3 p = parent_ == null ? Vector3.one : parent_.lossyScale; return Vector3.Scale(p, localScale); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, d = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
		}

		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

		public IEnumerator GetEnumerator() { return Children().GetEnumerator(); }
	}

	public enum Space { World, Self }

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		internal void CopyRect(RectTransform r)
		{
			if (r == null) return;
			anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta;
		}

		public enum Axis { Horizontal, Vertical }

		/// <summary>
		/// anchoredPosition is read and written as localPosition's x and y. In Unity it is measured
		/// from the anchors' reference point in the parent, so the two agree only when that point
		/// is at the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		Vector2 ParentSize() { return parent is RectTransform p ? p.rect.size : Vector2.zero; }
		public Rect rect
		{
			get
			{
				Vector2 ps = ParentSize();
				Vector2 size = new Vector2(ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 ps = ParentSize();
			if (axis == Axis.Horizontal) sizeDelta.x = size - ps.x * (anchorMax.x - anchorMin.x);
			else sizeDelta.y = size - ps.y * (anchorMax.y - anchorMin.y);
		}
		public void GetWorldCorners(Vector3[] corners) { GetLocalCorners(corners); for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]); }
		public void GetLocalCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
			corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
		}
	}
}
