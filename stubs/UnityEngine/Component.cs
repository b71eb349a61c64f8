// Stand-in for Unity's Component and MonoBehaviour (life cycle runs on Engine's frame clock).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; (object)t != null; t = t.parent)
				foreach (Component c in t.gameObject.components) if (c is T x && !c.destroyed) return x;
			return default(T);
		}

		public void SendMessageUpwards(string methodName, object value = null) { go.SendMessageUpwards(methodName, value); }
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { Engine.AddTimer(this, methodName, time); }

		/// <summary>
		/// Unity's StartCoroutine returns a Coroutine handle; here it returns nothing.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) { Engine.StartRoutine(this, routine); }

		public void StartCoroutine(string methodName, object value = null)
		{
			if (Engine.CallByName(this, methodName, value, true) is IEnumerator e) Engine.StartRoutine(this, e);
		}
	}
}
