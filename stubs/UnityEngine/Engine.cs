// Stands in for the Unity engine's player loop: scene registry, lifecycle messages, SendMessage, coroutines,
// Invoke, Destroy and level loading. Internal; the host drives it through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public double due;
			public float rate;
			public bool cancelled;
		}

		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Behaviour> behaviours = new List<Behaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
		static List<Object> destroyQueue = new List<Object>();
		static List<KeyValuePair<Object, double>> delayedDestroy = new List<KeyValuePair<Object, double>>();

		internal static double time, realtime;
		internal static float deltaTime, timeScale = 1f;
		internal static int frameCount;
		internal static int loadedLevel;
		static int pendingLevel = -1;
		static List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		internal static HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();

		#region Frame

		internal static void Frame()
		{
			Host.RaiseFrameStart();
			frameCount++;
			deltaTime = Host.FrameTime * timeScale;
			time += deltaTime;
			realtime += Host.FrameTime;
			keysNow = keysNext;
			keysNext = new HashSet<KeyCode>();

			// Each frame sends only Start, Update and LateUpdate. FixedUpdate and OnGUI are never
			// sent, unlike Unity, which runs fixed physics steps with FixedUpdate and calls OnGUI
			// for GUI events.
			foreach (Behaviour b in behaviours.ToArray())
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if (mb != null && mb.live && !mb.started && !mb.destroyed)
				{
					mb.started = true;
					Message(mb, "Start");
				}
			}
			RunMessage("Update");

			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!OwnerAlive(c)) { c.done = true; continue; }
				if ((c.kind == 0 && c.frame < frameCount) || (c.kind == 1 && c.frame < frameCount && time >= c.until - 1e-7) || (c.kind == 3 && c.operation.done))
					Step(c);
			}

			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.cancelled) continue;
				if (!Object.Alive(e.target)) { e.cancelled = true; continue; }
				if (time < e.due - 1e-7) continue;
				if (e.rate < 0f) e.cancelled = true;
				else e.due = e.rate > 0f ? e.due + e.rate : time;
				object result;
				if (!Call(e.target, e.method, null, false, out result))
					Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
				else if (result is IEnumerator) StartCoroutine(e.target, (IEnumerator)result, null);
			}
			invokes.RemoveAll(e => e.cancelled);

			foreach (Behaviour b in behaviours.ToArray())
			{
				Animation a = b as Animation;
				if (a != null && a.live && !a.destroyed) a.Tick(deltaTime);
			}

			RunMessage("LateUpdate");

			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.kind == 2)
				{
					if (OwnerAlive(c)) Step(c);
					else c.done = true;
				}
			coroutines.RemoveAll(c => c.done);

			EndOfFrame();
			keysNow.Clear();
		}

		static void RunMessage(string name)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if (mb != null && mb.live && mb.started && !mb.destroyed) Message(mb, name);
			}
		}

		static void EndOfFrame()
		{
			for (int i = delayedDestroy.Count - 1; i >= 0; i--)
				if (time >= delayedDestroy[i].Value)
				{
					QueueDestroy(delayedDestroy[i].Key, 0f);
					delayedDestroy.RemoveAt(i);
				}
			Object[] queue = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object o in queue) DestroyNow(o);

			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				foreach (GameObject go in scene.ToArray())
					if (Object.Alive(go) && go.transform.parentRef == null && !go.keep) DestroyNow(go);
				loadedLevel = level;
				Host.RaiseLevelLoaded(level);
				foreach (AsyncOperation op in pendingOps) op.done = true;
				pendingOps.Clear();
			}
			Compact();
		}

		static void Compact()
		{
			behaviours.RemoveAll(b => b.destroyed);
			scene.RemoveAll(g => g.destroyed);
		}

		internal static void LoadLevel(int level, AsyncOperation op)
		{
			pendingLevel = level;
			if (op != null) pendingOps.Add(op);
		}

		internal static void Reset()
		{
			foreach (GameObject go in scene)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			scene.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			delayedDestroy.Clear();
			pendingOps.Clear();
			pendingLevel = -1;
			loadedLevel = 0;
			time = realtime = 0;
			deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
			keysNext.Clear();
			keysNow.Clear();
		}

		#endregion

		#region Lifecycle

		internal static Component AddComponent(GameObject go, Type t, bool requires)
		{
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
			{
				Debug.LogError("AddComponent: " + (t != null ? t.Name : "null") + " is not a component type");
				return null;
			}
			if (t == typeof(Transform)) return go.transform;
			if (requires)
				foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (Type need in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
						if (need != null && !need.IsAbstract && go.GetComponent(need) == null) AddComponent(go, need, true);
			Component c = CreateRaw(go, t);
			Serializer.ApplyDefaults(c, 0);
			if (!go.isAsset)
			{
				Register(c);
				if (go.activeInHierarchy) Activate(c);
			}
			return c;
		}

		internal static Component CreateRaw(GameObject go, Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.owner = go;
			go.components.Add(c);
			return c;
		}

		internal static void Register(Component c)
		{
			if (c is Behaviour) behaviours.Add((Behaviour)c);
		}

		// Puts a built hierarchy (clone or loaded prefab copy) into the scene and wakes it.
		internal static void AddToScene(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(root, tree);
			foreach (GameObject g in tree)
			{
				g.isAsset = false;
				scene.Add(g);
				foreach (Component c in g.components) Register(c);
			}
			if (root.activeInHierarchy) ActivateTree(root);
		}

		static void Activate(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				if (b is MonoBehaviour) Message((MonoBehaviour)b, "Awake");
			}
			if (b.enabledFlag && !b.destroyed) Enable(b);
		}

		internal static void Enable(Behaviour b)
		{
			if (b.live || b.owner == null || !b.owner.activeInHierarchy) return;
			b.live = true;
			if (b is MonoBehaviour) Message((MonoBehaviour)b, "OnEnable");
			else b.EngineEnable();
		}

		internal static void Disable(Behaviour b, bool deactivating)
		{
			if (deactivating && b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, null);
			if (!b.live) return;
			b.live = false;
			if (b is MonoBehaviour) Message((MonoBehaviour)b, "OnDisable");
			else b.EngineDisable();
		}

		internal static void ActivationChanged(GameObject go, bool was)
		{
			if (go.isAsset || go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (was == now) return;
			if (now) ActivateTree(go);
			else DeactivateTree(go);
		}

		static void ActivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				Activate(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeFlag && go.activeInHierarchy) ActivateTree(child.gameObject);
		}

		static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour) Disable((Behaviour)c, true);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeFlag) DeactivateTree(child.gameObject);
		}

		internal static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, list);
		}

		internal static void QueueDestroy(Object o, float t)
		{
			if (!Object.Alive(o)) return;
			if (t > 0f) delayedDestroy.Add(new KeyValuePair<Object, double>(o, time + t));
			else if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if ((go != null && go.isAsset) || (comp != null && comp.owner != null && comp.owner.isAsset))
			{
				Debug.LogWarning("Destroying assets is not permitted to avoid data loss: " + o.name);
				return;
			}
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is Behaviour) Disable((Behaviour)c, true);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray()) Kill(c);
				foreach (GameObject g in tree) g.destroyed = true;
				if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
				return;
			}
			if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
					return;
				}
				if (comp is Behaviour) Disable((Behaviour)comp, true);
				Kill(comp);
				comp.owner.components.Remove(comp);
				return;
			}
			o.destroyed = true;
		}

		static void Kill(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.awoken) Message(mb, "OnDestroy");
				StopCoroutines(mb, null);
				CancelInvokes(mb, null);
			}
			c.destroyed = true;
		}

		#endregion

		#region Messages

		static Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// Instance methods of that name, most derived first, up to MonoBehaviour.
		internal static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methodCache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				methodCache[type] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() || Same(x, m)))
						list.Add(m);
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		static bool Same(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
			return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
		}

		// Calls a method by name with 0 or 1 argument; false when the behaviour has no method of that name.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool hasArg, out object result)
		{
			result = null;
			MethodInfo[] ms = Methods(mb.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			object[] args = null;
			if (hasArg)
				foreach (MethodInfo m in ms)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && Accepts(ps[0].ParameterType, arg)) { pick = m; args = new object[] { arg }; break; }
				}
			if (pick == null)
				foreach (MethodInfo m in ms)
					if (m.GetParameters().Length == 0) { pick = m; args = new object[0]; break; }
			if (pick == null && hasArg)
				foreach (MethodInfo m in ms)
				{
					Type pt = m.GetParameters()[0].ParameterType;
					if (arg is IConvertible && (pt.IsPrimitive || pt == typeof(string)))
					{
						try { args = new object[] { Convert.ChangeType(arg, pt) }; pick = m; break; }
						catch (Exception) { }
					}
				}
			if (pick == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": no overload matches the argument");
				return true;
			}
			result = Invoke(mb, pick, args);
			return true;
		}

		static bool Accepts(Type t, object arg)
		{
			if (arg == null) return !t.IsValueType || Nullable.GetUnderlyingType(t) != null;
			return t.IsInstanceOfType(arg);
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// An engine message (Awake, Start, Update ...); one returning IEnumerator runs as a coroutine.
		static void Message(MonoBehaviour mb, string name)
		{
			MethodInfo[] ms = Methods(mb.GetType(), name);
			foreach (MethodInfo m in ms)
				if (m.GetParameters().Length == 0)
				{
					object r = Invoke(mb, m, null);
					// Here any message whose method returns IEnumerator starts a coroutine,
					// including Awake and Update. Unity allows this only for messages such as
					// Start and logs an error when Awake or Update is written as a coroutine.
					if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, name);
					return;
				}
		}

		// OnApplicationQuit, OnApplicationPause ... to every live script.
		internal static void MessageAll(string name, object arg, bool hasArg)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				MonoBehaviour mb = b as MonoBehaviour;
				object r;
				if (mb != null && !mb.destroyed && mb.owner.activeInHierarchy) Call(mb, name, arg, hasArg, out r);
			}
		}

		internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
		{
			bool received = SendOne(go, name, arg, hasArg, broadcast);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static bool SendOne(GameObject go, string name, object arg, bool hasArg, bool broadcast)
		{
			if (!Object.Alive(go) || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				object result;
				if (mb == null || mb.destroyed || !Call(mb, name, arg, hasArg, out result)) continue;
				received = true;
				if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, name);
			}
			if (broadcast)
				foreach (Transform child in go.transform.children.ToArray())
					received |= SendOne(child.gameObject, name, arg, hasArg, true);
			return received;
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!Object.Alive(mb) || (!mb.owner.isAsset && !mb.owner.activeInHierarchy))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, name = name, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static bool OwnerAlive(Coroutine c)
		{
			return Object.Alive(c.owner) && (c.owner.owner.isAsset || c.owner.owner.activeInHierarchy);
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (c.done) return;
				if (!more) { Finish(c); return; }
				object y = c.routine.Current;
				c.frame = frameCount;
				c.kind = 0;
				if (y is WaitForSeconds) { c.kind = 1; c.until = time + ((WaitForSeconds)y).seconds; }
				else if (y is WaitForEndOfFrame) c.kind = 2;
				else if (y is AsyncOperation) { c.kind = 3; c.operation = (AsyncOperation)y; }
				else if (y is Coroutine || y is IEnumerator)
				{
					Coroutine child = y as Coroutine ?? StartCoroutine(c.owner, (IEnumerator)y, null);
					if (child == null || child.done) continue;
					c.kind = 4;
					child.waiters.Add(c);
				}
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			Coroutine[] waiting = c.waiters.ToArray();
			c.waiters.Clear();
			foreach (Coroutine w in waiting)
				if (!w.done && w.kind == 4) Step(w);
		}

		internal static void StopCoroutines(MonoBehaviour mb, string name)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)mb && (name == null || c.name == name)) c.done = true;
		}

		internal static void CancelInvokes(MonoBehaviour mb, string name)
		{
			foreach (InvokeEntry e in invokes)
				if (e.target == (object)mb && (name == null || e.method == name)) e.cancelled = true;
		}

		#endregion

		#region Helpers

		internal static GameObject FindPath(Transform from, string path)
		{
			if (string.IsNullOrEmpty(path)) return from.gameObject;
			Transform t = from;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t.gameObject;
		}

		internal static T[] Cast<T>(Component[] all)
		{
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)(object)all[i];
			return result;
		}

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!Object.Alive(original))
			{
				Debug.LogError("The Object you want to instantiate is null.");
				return null;
			}
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = original.ShallowCopy();
				copy.instanceId = new Object().instanceId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (go == null) go = comp.owner;
			Dictionary<Object, Object> map;
			GameObject clone = Serializer.CloneTree(go, out map);
			clone.name = go.name + "(Clone)";
			if (place)
			{
				clone.transform.localPosition = position;
				clone.transform.localRotation = rotation;
			}
			else
			{
				clone.transform.localPosition = go.transform.position;
				clone.transform.localRotation = go.transform.rotation;
			}
			AddToScene(clone);
			return comp != null ? map[comp] : clone;
		}

		#endregion
	}
}
