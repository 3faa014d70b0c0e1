// Stand-in for the Unity engine's Transform and RectTransform: the parent/child hierarchy,
// local and world position, rotation and scale, and the rect data of UI objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform> ();
		private Vector3 m_LocalPosition = Vector3.zero;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;

		public virtual Vector3 localPosition {
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation {
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale {
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles {
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler (value); }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation; }
			set { m_LocalRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value); }
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? m_LocalScale : Vector3.Scale (parentTransform.lossyScale, m_LocalScale); }
		}

		public Vector3 TransformPoint (Vector3 p)
		{
			Vector3 local = localPosition + m_LocalRotation * Vector3.Scale (m_LocalScale, p);
			return parentTransform == null ? local : parentTransform.TransformPoint (local);
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint (p);
			Vector3 v = Quaternion.Inverse (m_LocalRotation) * (inParent - localPosition);
			return new Vector3 (Div (v.x, m_LocalScale.x), Div (v.y, m_LocalScale.y), Div (v.z, m_LocalScale.z));
		}

		private static float Div (float a, float b)
		{
			return b == 0 ? 0 : a / b;
		}

		public Transform parent {
			get { return parentTransform; }
			set { SetParent (value, true); }
		}

		public Transform root {
			get {
				Transform t = this;
				while (t.parentTransform != null)
					t = t.parentTransform;
				return t;
			}
		}

		public void SetParent (Transform p)
		{
			SetParent (p, true);
		}

		public void SetParent (Transform p, bool worldPositionStays)
		{
			if (p == parentTransform)
				return;
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			AttachTo (p);
			if (worldPositionStays) {
				position = worldPos;
				rotation = worldRot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3 (Div (worldScale.x, ps.x), Div (worldScale.y, ps.y), Div (worldScale.z, ps.z));
			}
			bool isActive = gameObject.activeInHierarchy;
			if (wasActive != isActive)
				Engine.ActivationChanged (gameObject, isActive);
		}

		internal void AttachTo (Transform p)
		{
			if (parentTransform != null)
				parentTransform.children.Remove (this);
			parentTransform = p;
			if (p != null) {
				p.children.Add (this);
				gameObject.scene = p.gameObject.scene;
				gameObject.isAsset = p.gameObject.isAsset;
			}
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild (int index)
		{
			if (index < 0 || index >= children.Count)
				throw new UnityException ("Transform child out of bounds");
			return children [index];
		}

		public void SetSiblingIndex (int index)
		{
			if (parentTransform == null)
				return;
			List<Transform> list = parentTransform.children;
			list.Remove (this);
			list.Insert (Math.Max (0, Math.Min (index, list.Count)), this);
		}

		public void SetAsLastSibling ()
		{
			SetSiblingIndex (int.MaxValue);
		}

		public void SetAsFirstSibling ()
		{
			SetSiblingIndex (0);
		}

		public Transform Find (string n)
		{
			Transform current = this;
			foreach (string part in n.Split ('/')) {
				Transform next = null;
				foreach (Transform child in current.children)
					if (child.name == part) {
						next = child;
						break;
					}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild (string n)
		{
			return Find (n);
		}

		public IEnumerator GetEnumerator ()
		{
			return children.ToArray ().GetEnumerator ();
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2 (0.5f, 0.5f);
		private Vector2 m_SizeDelta = new Vector2 (100, 100);

		/// <summary>
		/// There are no anchors in this stub, so the anchored position is just the x and y of
		/// localPosition; in Unity it is measured from the anchor reference point.
		/// </summary>
		public Vector2 anchoredPosition {
			get { return new Vector2 (localPosition.x, localPosition.y); }
			set { localPosition = new Vector3 (value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta {
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Vector2 offsetMin {
			get { return anchoredPosition - Vector2.Scale (m_SizeDelta, pivot); }
			set {
				Vector2 max = offsetMax;
				SetOffsets (value, max);
			}
		}

		public Vector2 offsetMax {
			get { return anchoredPosition + Vector2.Scale (m_SizeDelta, Vector2.one - pivot); }
			set {
				Vector2 min = offsetMin;
				SetOffsets (min, value);
			}
		}

		private void SetOffsets (Vector2 min, Vector2 max)
		{
			m_SizeDelta = max - min;
			anchoredPosition = min + Vector2.Scale (m_SizeDelta, pivot);
		}

		/// <summary>
		/// The size is sizeDelta alone; in Unity the rect also grows by the span between the
		/// anchors when they are apart.
		/// </summary>
		public Rect rect {
			get { return new Rect (-m_SizeDelta.x * pivot.x, -m_SizeDelta.y * pivot.y, m_SizeDelta.x, m_SizeDelta.y); }
		}
	}
}
