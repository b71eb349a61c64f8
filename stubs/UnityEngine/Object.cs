// Stand-in for Unity's UnityEngine.Object: names, Instantiate, Destroy and Unity's "destroyed equals null" rule.
namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed;
			bool bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object x ? this == x : (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Engine.Clone(original, parent);
		}

		public static void Destroy(Object o) { Engine.DestroyLater(o, 0); }
		public static void Destroy(Object o, float t) { Engine.DestroyLater(o, t); }
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if ((object)go == null) return;
			// Unlike Unity, which keeps only root objects and warns for a child, this stub climbs
			// from a child to its root and keeps the root.
			Transform t = go.transform;
			while ((object)t.parent != null) t = t.parent;
			t.gameObject.keep = true;
		}
	}
}
