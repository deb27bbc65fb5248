// Stand-in for UnityEngine.GameObject: a named node with a Transform, components, layer and active state.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		/// <summary>True for a prefab loaded as a resource: it is not in the scene and gets no lifecycle calls.</summary>
		internal bool m_isAsset;
		Transform m_transform;
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_isAsset = Engine.s_buildingAsset;
			m_transform = new Transform();
			Attach(m_transform);
			Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return !m_isAsset && !m_destroyed && m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			List<Behaviour> before = Engine.EnabledBehaviours(this);
			m_activeSelf = value;
			Engine.ActivationChanged(this, before);
		}

		void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return GetComponent(Engine.FindType(type)); }

		public Component GetComponentInChildren(Type type)
		{
			if (activeInHierarchy || m_isAsset)
			{
				Component c = GetComponent(type);
				if (c != null) return c;
			}
			foreach (Transform child in m_transform.m_children)
			{
				Component c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }


		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c);
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			// Only this object's own active flag is checked, so a call on an object under an
			// inactive parent still collects its components, unlike Unity, which with
			// includeInactive false leaves out every object that is not active in the hierarchy.
			if (!includeInactive && !m_activeSelf) return;
			list.AddRange(m_components.FindAll(c => type.IsInstanceOfType(c) && !c.m_destroyed));
			foreach (Transform child in m_transform.m_children) child.gameObject.CollectInChildren(type, includeInactive, list);
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed) received |= Engine.Invoke(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object value = null) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			// Each object is sent the message with DontRequireReceiver, so a broadcast never logs
			// a missing receiver, unlike Unity, which reports an error when a RequireReceiver
			// broadcast reaches no receiver.
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.BroadcastMessage(methodName, value, options);
		}

		/// <summary>Copies this tree (components created bare; fields are copied afterwards by Instantiate).</summary>
		internal GameObject CopyTree(Dictionary<object, object> map, Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.m_isAsset = false;
			copy.m_activeSelf = m_activeSelf;
			copy.layer = layer;
			copy.hideFlags = hideFlags;
			map[this] = copy;
			map[m_transform] = copy.m_transform;
			copy.m_transform.m_localPosition = m_transform.m_localPosition;
			copy.m_transform.m_localRotation = m_transform.m_localRotation;
			copy.m_transform.m_localScale = m_transform.m_localScale;
			if (parent != null) copy.m_transform.SetParentRaw(parent);
			foreach (Component c in m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in m_transform.m_children) child.gameObject.CopyTree(map, copy.m_transform);
			return copy;
		}

		/// <summary>Runs Awake (and Main, OnEnable) for the active components of a tree just built or copied.</summary>
		internal void Load()
		{
			foreach (Component c in m_components.ToArray()) Engine.ComponentAdded(c);
			foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.Load();
		}
	}
}
