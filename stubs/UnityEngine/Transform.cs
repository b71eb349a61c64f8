// Stand-in for Unity's Transform and RectTransform: plain local values and a parent/children tree.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent { get { return parentT; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>World position: the parents' local positions added up (no rotation or scale).</summary>
		public Vector3 position
		{
			get { return (object)parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = (object)parentT == null ? value : value - parentT.position; }
		}

		public void Rotate(Vector3 axis, float angle) { localEulerAngles += axis * angle; }

		public void SetSiblingIndex(int index)
		{
			if ((object)parentT == null) return;
			List<Transform> list = parentT.children;
			list.Remove(this);
			list.Insert(System.Math.Clamp(index, 0, list.Count), this);
		}

		internal void SetParent(Transform p)
		{
			if ((object)parentT != null) parentT.children.Remove(this);
			parentT = p;
			if ((object)p != null) p.children.Add(this);
		}

		/// <summary>Finds a child by name or "a/b" path; on objects the stand-in made, a missing child is made.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.go.name == part && !c.go.destroyed) { next = c; break; }
				if ((object)next == null)
				{
					if (!t.go.made || t.go.destroyed) return null;
					next = Engine.MakeChild(t.go, part).transform;
				}
				t = next;
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
	}
}
