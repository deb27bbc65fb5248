// The host's side of the engine stand-in (Unity itself has no such class; nothing in the game calls it):
// the scene, lifecycle calls by reflection, coroutines, deferred destroys and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Something a coroutine can wait on until it is done (WWW).</summary>
	internal interface IEngineWait { bool keepWaiting { get; } }

	public static class Engine
	{
		static List<GameObject> s_objects = new List<GameObject>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static List<Behaviour> s_pendingStart = new List<Behaviour>();
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		internal static bool s_buildingAsset;

		internal static void Register(GameObject go) { s_objects.Add(go); }

		internal static List<GameObject> SceneObjects()
		{
			return s_objects.FindAll(go => !go.m_destroyed && !go.m_isAsset);
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name);
				if (t != null) return t;
			}
			return null;
		}

		//----------------------------------------------------------------------------------------
		// Calls by name
		//----------------------------------------------------------------------------------------
		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			string key = type.FullName + ":" + name + ":" + withArg;
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= (withArg ? 1 : 0) && !m.IsGenericMethodDefinition && !m.IsAbstract)
					{
						if (found == null || m.GetParameters().Length > found.GetParameters().Length) found = m;
					}
			s_methods[key] = found;
			return found;
		}

		/// <summary>Calls a method by name (public or not) with an optional argument; returns its result.</summary>
		internal static object Call(Component c, string name, object arg, bool withArg = true)
		{
			MethodInfo m = FindMethod(c.GetType(), name, withArg);
			if (m == null) return null;
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		/// <summary>SendMessage's call: false when the component has no such method; a coroutine result is started.</summary>
		internal static bool Invoke(Component c, string name, object arg, bool withArg = true)
		{
			if (FindMethod(c.GetType(), name, withArg) == null) return false;
			object result = Call(c, name, arg, withArg);
			if (result is IEnumerator) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			return true;
		}

		/// <summary>A lifecycle message: scripts' methods, and the engine's own behaviours' (Animation's Start).</summary>
		static void Message(Component c, string name)
		{
			if (c is Behaviour) Invoke(c, name, null, false);
		}

		//----------------------------------------------------------------------------------------
		// Lifecycle
		//----------------------------------------------------------------------------------------
		static bool Live(Component c)
		{
			return c is Behaviour && c.m_awoken && !c.m_destroyed && ((Behaviour)c).m_enabled && c.gameObject.activeInHierarchy;
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.m_gameObject.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.m_awoken || c.m_destroyed) return;
			c.m_awoken = true;
			Message(c, "Awake");
			// Besides Awake, a method named Main is called on every behaviour here; Unity sends no
			// such message.
			Message(c, "Main");
			if (Live(c)) Enabled(c);
		}

		static void Enabled(Component c)
		{
			Message(c, "OnEnable");
			if (c is Behaviour && !c.m_started && !s_pendingStart.Contains((Behaviour)c)) s_pendingStart.Add((Behaviour)c);
		}

		static void Disabled(Component c)
		{
			Message(c, "OnDisable");
		}

		static void CollectTree(GameObject go, List<Component> list)
		{
			list.AddRange(go.m_components);
			foreach (Transform child in go.transform.m_children) CollectTree(child.gameObject, list);
		}

		internal static List<Behaviour> EnabledBehaviours(GameObject go)
		{
			List<Component> all = new List<Component>();
			CollectTree(go, all);
			List<Behaviour> live = new List<Behaviour>();
			foreach (Component c in all) if (Live(c)) live.Add((Behaviour)c);
			return live;
		}

		internal static void ActivationChanged(GameObject go, List<Behaviour> before)
		{
			List<Component> all = new List<Component>();
			CollectTree(go, all);
			foreach (Component c in all)
			{
				bool wasLive = before.Contains(c as Behaviour);
				if (!c.m_awoken && c.gameObject.activeInHierarchy) Wake(c);
				else if (!wasLive && Live(c)) Enabled(c);
				else if (wasLive && !Live(c)) Disabled(c);
			}
			foreach (Component c in all)
				if (c is MonoBehaviour && !c.gameObject.activeInHierarchy)
					foreach (Coroutine co in ((MonoBehaviour)c).m_coroutines) co.m_done = true;
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.m_awoken || !b.gameObject.activeInHierarchy) return;
			if (b.m_enabled) Enabled(b);
			else Disabled(b);
		}

		//----------------------------------------------------------------------------------------
		// Coroutines
		//----------------------------------------------------------------------------------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_methodName = methodName;
			co.m_stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.m_done = true;
				return co;
			}
			owner.m_coroutines.Add(co);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		static bool Waiting(Coroutine co, bool endOfFrame)
		{
			object w = co.m_waitFor;
			if (w == null) return false;
			if (w is WaitForEndOfFrame) return !endOfFrame;
			if (w is WaitForSeconds) return Time.time < co.m_resumeTime;
			if (w is Coroutine) return !((Coroutine)w).m_done;
			if (w is IEngineWait) return ((IEngineWait)w).keepWaiting;
			return false;
		}

		static void Step(Coroutine co)
		{
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					co.m_stack.Clear();
				}
				if (!more)
				{
					if (co.m_stack.Count > 0) co.m_stack.Pop();
					if (co.m_stack.Count == 0) { co.m_done = true; break; }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator) { co.m_stack.Push((IEnumerator)current); continue; }
				co.m_waitFor = current;
				if (current is WaitForSeconds) co.m_resumeTime = Time.time + ((WaitForSeconds)current).m_seconds;
				break;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (!co.m_owner || !co.m_owner.gameObject.activeInHierarchy) { co.m_done = true; continue; }
				if (endOfFrame != (co.m_waitFor is WaitForEndOfFrame) || Waiting(co, endOfFrame)) continue;
				co.m_waitFor = null;
				Step(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
			foreach (GameObject go in s_objects)
				foreach (Component c in go.m_components)
					if (c is MonoBehaviour) ((MonoBehaviour)c).m_coroutines.RemoveAll(x => x.m_done);
		}

		//----------------------------------------------------------------------------------------
		// Destroy
		//----------------------------------------------------------------------------------------
		internal static void QueueDestroy(Object obj, float delay)
		{
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
				go.m_destroyed = true;
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
				s_objects.Remove(go);
			}
			else if (obj is Component)
			{
				DestroyComponent((Component)obj);
				((Component)obj).m_gameObject.m_components.Remove((Component)obj);
			}
			else obj.m_destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			if (Live(c)) Disabled(c);
			if (c.m_awoken) Message(c, "OnDestroy");
			c.m_destroyed = true;
			if (c is MonoBehaviour) foreach (Coroutine co in ((MonoBehaviour)c).m_coroutines) co.m_done = true;
		}

		//----------------------------------------------------------------------------------------
		// The host's calls
		//----------------------------------------------------------------------------------------
		static List<Component> LiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in s_objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components) if (!c.m_destroyed) list.Add(c);
			return list;
		}

		static void Each(string message)
		{
			foreach (Component c in LiveComponents())
				if (c is MonoBehaviour && Live(c) && c.m_started) Message(c, message);
		}

		/// <summary>Runs one frame of dt seconds: pending Starts, fixed steps, Update, coroutines, LateUpdate, destroys.</summary>
		public static void Frame(float dt)
		{
			Time.s_frameCount++;
			Time.s_unscaledTime += dt;
			float scaled = dt * Time.timeScale;
			Time.s_time += scaled;

			foreach (Behaviour b in s_pendingStart.ToArray())
			{
				if (!Live(b)) continue;
				s_pendingStart.Remove(b);
				b.m_started = true;
				Message(b, "Start");
			}

			Time.s_deltaTime = Time.fixedDeltaTime;
			// There is no cap here on how many fixed steps one long frame runs, whereas Unity
			// limits the catch-up with Time.maximumDeltaTime.
			while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-5f)
			{
				Time.s_fixedTime += Time.fixedDeltaTime;
				Each("FixedUpdate");
				foreach (Component c in LiveComponents()) c.EngineFixedStep(Time.fixedDeltaTime);
			}

			Time.s_deltaTime = scaled;
			Each("Update");
			RunCoroutines(false);
			foreach (Component c in LiveComponents()) c.EngineFrame(scaled);
			Each("LateUpdate");
			RunCoroutines(true);
			Array.Copy(Input.s_mouse, Input.s_mouseLast, Input.s_mouse.Length);

			foreach (KeyValuePair<Object, float> d in s_destroyQueue.ToArray())
				if (d.Value <= Time.time)
				{
					s_destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
		}

		//----------------------------------------------------------------------------------------
		// Input state for the host (the example and tests): held until changed; Down/Up are
		// seen in the first frame after a change.
		//----------------------------------------------------------------------------------------
		public static void SetMouseButton(int button, bool held) { Input.s_mouse[button] = held; }
		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
		public static void SetKey(KeyCode key, bool held) { if (held) Input.s_keys.Add(key); else Input.s_keys.Remove(key); }
		public static void SetAxis(string axisName, float value) { Input.s_axes[axisName] = value; }
		public static void SetTouches(params Touch[] touches)
		{
			// As on a device, the first touch is also mouse button 0 at the touch's position.
			Input.s_touches = new List<Touch>(touches);
			Input.s_mouse[0] = touches.Length > 0;
			if (touches.Length > 0) Input.mousePosition = touches[0].position;
		}

		/// <summary>Runs frames of dt seconds until the given number of seconds has passed.</summary>
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
		}

		/// <summary>Clears the scene and the clocks (between tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (go.transform.m_parent == null) DestroyNow(go);
			s_objects.Clear();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			s_pendingStart.Clear();
			Time.s_time = Time.s_deltaTime = Time.s_fixedTime = Time.s_unscaledTime = 0;
			Time.s_frameCount = 0;
			Time.timeScale = 1f;
			Input.s_mouse = new bool[3];
			Input.s_mouseLast = new bool[3];
			Input.s_touches.Clear();
			Input.s_keys.Clear();
			Input.s_axes.Clear();
			Input.mousePosition = Vector3.zero;
		}
	}
}
