// Stand-in for Unity's GameObject: a named node with an active flag, a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool made;     // made by the stand-in (scene root, filled field, Find, prefab clone)
		internal bool asset;    // a Resources template: no life cycle, not in the scene
		internal bool keep;     // DontDestroyOnLoad
		internal bool cloned;   // inside a prefab clone: its fields never point at scene objects
		Transform _transform;

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			// Unity gives non-UI objects a plain Transform, not a RectTransform.
			_transform = new RectTransform();
			_transform.go = this;
			components.Add(_transform);
			if (!asset) Engine.objects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get { return activeFlag && ((object)_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>
		/// Unity's SetActive also calls OnEnable or OnDisable, and Awake on first activation; this
		/// only sets the flag.
		/// </summary>
		public void SetActive(bool value) { activeFlag = value; }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			// Where Unity's GetComponent returns null for a missing type, a made object here gains
			// a new, filled one.
			if (made && !destroyed && Engine.Addable(type))
				return AddComponent(type);
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T t && !c.destroyed) list.Add(t);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, list);
		}

		internal Component AddComponent(Type type)
		{
			Engine.BeginBuild();
			try
			{
				Component c = Engine.Attach(this, type);
				if (made) Engine.Fill(c);
				return c;
			}
			finally { Engine.EndBuild(); }
		}

		public void SendMessageUpwards(string methodName, object value = null)
		{
			bool any = false;
			for (Transform t = transform; (object)t != null; t = t.parent)
				any |= Engine.Send(t.gameObject, methodName, value);
			if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
