// Stand-in for Unity's engine loop (Engine is not a Unity API): the driver that plays Unity's part for the player and
// the tests: scenes, frame loop, life cycle, serialized-field filling, Instantiate/Destroy, coroutines, Invoke, SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Fixed frame step in seconds (Time.deltaTime).</summary>
		internal static float step = 1f / 30;
		/// <summary>Entries given to a serialized array field that is still null.</summary>
		internal static int arraySize = 8;
		/// <summary>Entries for particular array fields ("Type.field"), as a scene file would give them.</summary>
		public static readonly Dictionary<string, int> arraySizes = new Dictionary<string, int>();
		/// <summary>Fields ("Type.field") whose made object the scene holds inactive until the scripts show it.</summary>
		public static readonly HashSet<string> hidden = new HashSet<string>();
		/// <summary>GameObject fields ("Type.field") whose object carries this project component in the scene.</summary>
		public static readonly Dictionary<string, Type> carriers = new Dictionary<string, Type>();
		/// <summary>The loaded scene's name.</summary>
		public static string currentScene { get; private set; }
		/// <summary>Raised once a frame, after coroutines and Invoke timers, with the step (DOTween advances here).</summary>
		public static event Action<float> onFrame;
		/// <summary>What Application.Quit does (the player ends the process; tests may replace it).</summary>
		public static Action onQuit = () => Environment.Exit(0);
		/// <summary>Exceptions thrown by game code during frames (each also printed to stderr), since the last Reset.</summary>
		public static readonly List<Exception> errors = new List<Exception>();

		internal static double time;
		internal static int frame;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
		internal static bool mousePressed;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
		static int building;
		const int maxDepth = 6;
		static readonly List<Type> chain = new List<Type>();

		class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public object wait; public double until; public int lastFrame; public bool done; }
		class Timer { public MonoBehaviour owner; public string method; public Object target; public double at; }

		// ---------------- scenes ----------------

		public static void RegisterScene(string name, params Type[] rootComponents) { scenes[name] = rootComponents; }
		/// <summary>Components that a scene's root object holds on child objects of their own (named after the type).</summary>
		public static readonly Dictionary<Type, Type[]> children = new Dictionary<Type, Type[]>();

		/// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the named scene, at once.</summary>
		public static void LoadScene(string name)
		{
			// Unlike Unity's SceneManager.LoadScene, which finishes the switch on the next frame,
			// this stub destroys the old objects and builds the new scene at once, even in the
			// middle of a frame.
			if (!scenes.TryGetValue(name, out Type[] types)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
			foreach (GameObject go in objects.ToArray())
				if ((object)go.transform.parentT == null && !go.keep) DestroyNow(go);
			currentScene = name;
			BeginBuild();
			try
			{
				List<Component> made = new List<Component>();
				foreach (Type t in types)
				{
					GameObject root = new GameObject(t.Name, false) { made = true };
					made.Add(Attach(root, t));
					if (children.TryGetValue(t, out Type[] kids))
						foreach (Type k in kids) made.Add(Attach(MakeChild(root, k.Name), k));
				}
				foreach (Component c in made) Fill(c);
			}
			finally { EndBuild(); }
		}

		/// <summary>The live root objects, in the order they were made.</summary>
		public static IEnumerable<GameObject> Roots()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in objects) if ((object)go.transform.parentT == null && !go.destroyed) list.Add(go);
			return list;
		}

		// ---------------- frames ----------------

		public static void PressMouse() { mousePressed = true; }
		public static void PressKey(KeyCode k) { keys.Add(k); }

		/// <summary>One frame: Starts, Updates, coroutines, Invoke timers, onFrame, Destroys, scene switch; input cleared.</summary>
		public static void Frame()
		{
			frame++;
			time += step;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Runs(mb) && !mb.started) StartOf(mb);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Runs(mb) && mb.started) Call(mb, "Update");
			foreach (Routine r in routines.ToArray()) if (Ready(r)) Step(r);
			routines.RemoveAll(r => r.done);
			foreach (Timer t in timers.ToArray())
			{
				if (time < t.at - 1e-6) continue;
				timers.Remove(t);
				if ((object)t.owner == null) DestroyLater(t.target, 0);
				else if (!t.owner.destroyed)
					try { CallByName(t.owner, t.method, null, true); } catch (Exception e) { Report(e); }
			}
			try { onFrame?.Invoke(step); } catch (Exception e) { Report(e); }
			EndOfFrame();
			mousePressed = false;
			keys.Clear();
		}

		/// <summary>Runs frames until that much game time has passed.</summary>
		public static void Run(float seconds)
		{
			double end = time + seconds;
			while (time < end - 1e-6) Frame();
		}

		/// <summary>Destroys everything (DontDestroyOnLoad objects too) and sets the clock back to 0.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if ((object)go.transform.parentT == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); routines.Clear(); timers.Clear(); destroyQueue.Clear();
			toAwake.Clear(); pendingLoads.Clear(); keys.Clear(); errors.Clear(); chain.Clear();
			Resources.cache.Clear();
			building = 0; time = 0; frame = 0; mousePressed = false; currentScene = null;
		}

		/// <summary>
		/// No enabled flag is checked here, whereas Unity skips Update for a behaviour whose
		/// enabled is false.
		/// </summary>
		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.go.activeInHierarchy; }

		static void StartOf(MonoBehaviour mb)
		{
			mb.started = true;
			MethodInfo m = FindMethod(mb.GetType(), "Start", null);
			if (m == null || m.GetParameters().Length != 0) return;
			try
			{
				object r = m.Invoke(mb, null);
				if (r is IEnumerator e) StartRoutine(mb, e);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, null);
			if (m == null || m.GetParameters().Length != 0) return;
			try { m.Invoke(mb, null); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		static void Report(Exception e)
		{
			errors.Add(e);
			Console.Error.WriteLine("exception: " + e);
		}

		static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			foreach (AsyncOperation op in pendingLoads.ToArray())
			{
				if (!op.allowSceneActivation) continue;
				pendingLoads.Remove(op);
				LoadScene(op.scene);
				op.isDone = true;
			}
		}

		// ---------------- building objects ----------------

		internal static void BeginBuild() { building++; }

		internal static void EndBuild()
		{
			if (--building > 0) return;
			while (toAwake.Count > 0)
			{
				MonoBehaviour mb = toAwake[0];
				toAwake.RemoveAt(0);
				if (mb.destroyed) continue;
				// Awake runs here even on inactive objects, such as hidden fields, whereas Unity
				// delays Awake until the object first becomes active.
				mb.awoken = true;
				Call(mb, "Awake");
			}
		}

		internal static Component Attach(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb && !go.asset)
			{
				behaviours.Add(mb);
				toAwake.Add(mb);
			}
			return c;
		}

		internal static GameObject MakeChild(GameObject parent, string name)
		{
			GameObject go = new GameObject(name, parent.asset) { made = true, cloned = parent.cloned };
			go.transform.SetParent(parent.transform);
			return go;
		}

		internal static bool Addable(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Component) && t != typeof(MonoBehaviour)
				&& !typeof(Transform).IsAssignableFrom(t);
		}

		static bool Fillable(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) yield return f;
		}

		/// <summary>Gives each still-null serialized GameObject/Component field (or array of them) of a made object a value.</summary>
		internal static void Fill(Component c)
		{
			if (chain.Count > maxDepth) return;
			chain.Add(c.GetType());
			// Two fields of one component with the same project type (e.g. GameRewardLayer's five Goods) are separate objects.
			HashSet<Type> filled = new HashSet<Type>();
			try
			{
				foreach (FieldInfo f in SerializedFields(c.GetType()))
				{
					Type ft = f.FieldType;
					if (f.GetValue(c) != null) continue;
					string key = f.DeclaringType.Name + "." + f.Name;
					Type et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
					if (et != null && Fillable(et))
					{
						if (!arraySizes.TryGetValue(key, out int size)) size = arraySize;
						IList list = ft.IsArray ? Array.CreateInstance(et, size) : (IList)Activator.CreateInstance(ft);
						f.SetValue(c, list);
						GameObject holder = MakeChild(c.go, f.Name);
						for (int i = 0; i < size; i++)
						{
							object entry = Make(et, holder, f.Name + i, true);
							if (ft.IsArray) list[i] = entry; else list.Add(entry);
						}
					}
					else if (Fillable(ft))
					{
						object made = Make(ft, c.go, f.Name, !filled.Add(ft) && ft.Assembly != typeof(Engine).Assembly);
						f.SetValue(c, made);
						if (made is GameObject g && carriers.TryGetValue(key, out Type carried)) Fill(Attach(g, carried));
						if (hidden.Contains(key) && made != null)
							(made as GameObject ?? ((Component)made).gameObject).SetActive(false);
					}
				}
			}
			finally { chain.RemoveAt(chain.Count - 1); }
		}

		/// <summary>
		/// The value for one field: a project component is the scene's instance if there is one (not inside a prefab clone: prefabs hold no scene references), else a new child
		/// carrying it; a GameObject, Transform or Unity component is a new object inside a holder named after the
		/// field (array entries share the array's holder), so that "field.transform.parent" is a panel of its own.
		/// </summary>
		static object Make(Type type, GameObject owner, string name, bool arrayEntry)
		{
			if (type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type) && !Addable(type)) return null;
			bool project = type.Assembly != typeof(Engine).Assembly && type != typeof(GameObject);
			if (project)
			{
				if (!arrayEntry && !owner.cloned)
					foreach (MonoBehaviour mb in behaviours)
						if (type.IsInstanceOfType(mb) && !mb.destroyed && mb.go.asset == owner.asset) return mb;
				if ((chain.Contains(type) && arrayEntry) || chain.Count > maxDepth) return null;
			}
			GameObject go = MakeChild(project || arrayEntry ? owner : MakeChild(owner, name), name);
			if (type == typeof(GameObject)) return go;
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			Component c = Attach(go, type);
			Fill(c);
			return c;
		}

		// ---------------- Instantiate / Destroy ----------------

		internal static Object Clone(Object original, Transform parent)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if ((object)src == null) throw new ArgumentException("Instantiate: not a GameObject or Component");
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<Component> made = new List<Component>();
			BeginBuild();
			try
			{
				GameObject copy = CloneTree(src, parent, map, made);
				copy.name = src.name + "(Clone)";
				foreach (Component c in made) CopyFields(c, map);
				foreach (Component c in made) Fill((Component)map[c]);
				return original is GameObject ? copy : (Object)map[original];
			}
			finally { EndBuild(); }
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> made)
		{
			GameObject go = new GameObject(src.name, false) { made = true, cloned = true, activeFlag = src.activeFlag };
			go.transform.SetParent(parent);
			Transform st = src.transform, dt = go.transform;
			dt.localPosition = st.localPosition; dt.localScale = st.localScale; dt.localEulerAngles = st.localEulerAngles;
			((RectTransform)dt).sizeDelta = ((RectTransform)st).sizeDelta;
			map[src] = go;
			map[st] = dt;
			foreach (Component c in src.components.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				map[c] = Attach(go, c.GetType());
				made.Add(c);
			}
			foreach (Transform child in st.children.ToArray())
				if (!child.go.destroyed) CloneTree(child.go, dt, map, made);
			return go;
		}

		static void CopyFields(Component src, Dictionary<object, object> map)
		{
			Component dst = (Component)map[src];
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool unity = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (unity)
					{
						if (f.Name == "awoken" || f.Name == "started" || f.FieldType.Namespace == "UnityEngine.Events") continue;
					}
					else if (!f.IsPublic || f.IsInitOnly || !Serializable(f.FieldType))
						continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			// A project struct is never copied, even one marked [Serializable], whose value
			// Unity's Instantiate would copy.
			if (t.IsValueType) return t.Assembly == typeof(Engine).Assembly;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object && map.TryGetValue(v, out object m)) return m;
			if (v is Array a && !(v is string))
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in list) copy.Add(Remap(o, map));
				return copy;
			}
			// An instance of a [Serializable] class comes back as is, so the clone shares it with
			// the original, whereas Unity's Instantiate gives the clone its own copy.
			return v;
		}

		internal static void DestroyLater(Object o, float delay)
		{
			if (o == null) return;
			if (delay > 0) { timers.Add(new Timer { target = o, at = time + delay }); return; }
			if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.go);
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) Kill(c);
				go.transform.SetParent(null);
				go.transform.destroyed = true;
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Component c && !(c is Transform))
			{
				Kill(c);
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				behaviours.Remove(mb);
				toAwake.Remove(mb);
				if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		// ---------------- coroutines, Invoke, messages ----------------

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator e)
		{
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return;
			}
			Routine r = new Routine { owner = owner };
			r.stack.Push(e);
			routines.Add(r);
			Step(r);
		}

		static bool Ready(Routine r)
		{
			if (r.done) return false;
			if (r.owner.destroyed || !r.owner.go.activeInHierarchy) { r.done = true; return false; }
			if (r.lastFrame == frame) return false;
			switch (r.wait)
			{
				case WaitForSeconds _: return time >= r.until - 1e-6;
				case AsyncOperation op: return op.isDone;
				// Any other yielded value, null or another instruction, resumes on the next frame,
				// whereas Unity gives instructions such as WaitForEndOfFrame or WaitUntil their
				// own timing.
				default: return true;
			}
		}

		static void Step(Routine r)
		{
			r.lastFrame = frame;
			while (true)
			{
				if (r.stack.Count == 0) { r.done = true; return; }
				IEnumerator top = r.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); r.done = true; return; }
				if (!more) { r.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.wait = y;
				if (y is WaitForSeconds w) r.until = time + w.seconds;
				return;
			}
		}

		internal static void AddTimer(MonoBehaviour owner, string method, float delay)
		{
			timers.Add(new Timer { owner = owner, method = method, at = time + delay });
		}

		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

		/// <summary>The method a message or Invoke by name reaches: any visibility, the most derived first, 0 or 1 parameter.</summary>
		static MethodInfo FindMethod(Type type, string name, object value)
		{
			var key = (type, name, value?.GetType());
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			MethodInfo best = null;
			for (Type t = type; t != null && t != typeof(object) && best == null; t = t.BaseType)
			{
				MethodInfo any = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1) continue;
					bool fits = value == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value);
					if (fits) { best = m; break; }
					if (any == null) any = m;
				}
				if (best == null) best = any;
			}
			methods[key] = best;
			return best;
		}

		/// <summary>Calls a method by name (Invoke, StartCoroutine(string), messages); game exceptions pass through.</summary>
		internal static object CallByName(MonoBehaviour mb, string name, object value, bool required)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value);
			if (m == null)
			{
				if (required) Debug.LogError("Method " + name + " not found on " + mb.GetType().Name);
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
		}

		/// <summary>Sends a message to one object's behaviours (none when the object is inactive); true when one had the method.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			if (go.destroyed || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed || FindMethod(mb.GetType(), name, value) == null) continue;
				any = true;
				CallByName(mb, name, value, false);
			}
			return any;
		}
	}
}
