// Stands in for the Unity engine API: GameObject (components, hierarchy activation, tags, Find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool isAsset;
		internal bool keep;
		internal string assetPath;
		Transform transformRef;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			transformRef = new Transform();
			transformRef.gameObject = this;
			this.components.Add(transformRef);
			if (!asset) Engine.scene.Add(this);
		}

		public Transform transform { get { return transformRef; } }

		public string tag
		{
			get { return tagName; }
			// Any string is stored here, and null or empty becomes "Untagged"; Unity reports an
			// error for a tag that is not defined in the project.
			set { tagName = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformRef; t != null; t = t.parentRef)
					if (!t.gameObject.activeFlag) return false;
				return true;
			}
		}

		// Unity 4's deprecated flag: reads the hierarchy state, writes like SetActive.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			Engine.ActivationChanged(this, was);
		}

		public void SetActiveRecursively(bool state)
		{
			bool was = activeInHierarchy;
			SetFlagRecursively(state);
			Engine.ActivationChanged(this, was);
		}

		void SetFlagRecursively(bool state)
		{
			activeFlag = state;
			foreach (Transform c in transformRef.children) c.gameObject.SetFlagRecursively(state);
		}

		#region Components

		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType, true); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && Alive(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		/// <summary>
		/// Private in this stub, whereas Unity's GetComponents(Type) is public.
		/// </summary>
		Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && Alive(c)) list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponents<T>() where T : Component { return Engine.Cast<T>(GetComponents(typeof(T))); }

		Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy && !isAsset) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in transformRef.children)
			{
				if (!child.gameObject.activeFlag) continue;
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return Engine.Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeFlag) return;
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && Alive(c)) list.Add(c);
			foreach (Transform child in transformRef.children) child.gameObject.CollectInChildren(type, includeInactive, list);
		}

		// Unity 4 shortcut properties.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

		#endregion

		#region Messages

		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options, false); }

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, true); }

		#endregion

		#region Find

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Engine.scene)
				{
					if (!Alive(go) || go.transformRef.parentRef != null || go.name != first) continue;
					GameObject found = slash < 0 ? go : Engine.FindPath(go.transformRef, path.Substring(slash + 1));
					if (found != null && found.activeInHierarchy) return found;
				}
				return null;
			}
			foreach (GameObject go in Engine.scene)
				if (Alive(go) && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		/// <summary>
		/// A tag that is not defined just gives null in this stub, unlike Unity, which throws a
		/// UnityException for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.scene)
				if (Alive(go) && go.tagName == tag && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, while Unity throws a
		/// UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.scene)
				if (Alive(go) && go.tagName == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}

		#endregion
	}
}
