// Stands in for the Unity engine API: Component and Behaviour.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }

		// Engine components copy state that is not in serialized fields here (Instantiate).
		internal virtual void CopyEngineState(Component to, System.Collections.Generic.Dictionary<Object, Object> map) { }
		public Transform transform { get { return owner != null ? owner.transform : null; } }

		public override string name
		{
			get { return owner != null ? owner.name : base.name; }
			set { if (owner != null) owner.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return owner.GetComponentsInChildren<T>(includeInactive); }

		// Unity 4 shortcut properties.
		public Animation animation { get { return owner.animation; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Camera camera { get { return owner.camera; } }
		public NetworkView networkView { get { return owner.networkView; } }

		/// <summary>
		/// The SendMessage overloads here all take options, and the BroadcastMessage overloads here
		/// take no value. Unity's Component also has SendMessage(string), SendMessage(string,
		/// object) and the BroadcastMessage overloads that pass a value.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { owner.BroadcastMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		internal bool awoken;
		internal bool live;    // OnEnable ran and OnDisable has not

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (owner == null || owner.isAsset || destroyed) return;
				if (value) Engine.Enable(this);
				else Engine.Disable(this, false);
			}
		}

		// Engine components hook their own OnEnable/OnDisable here.
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
	}
}
