// Stands in for the Unity engine API: Resources and TextAsset, reading the project's Resources folder
// (<path>.txt text assets; <path>.json prefabs: name, tag, active, position/rotation/scale, components with
// their field values, children; a string given to an object field is a path inside the prefab, "" for its
// root, or "res:<path>" for another resource).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string content = "";

		/// <summary>
		/// Only the text is kept in this stub; Unity's TextAsset also gives the raw file contents
		/// through bytes.
		/// </summary>
		public string text { get { return content; } }

		public override string ToString() { return content; }
	}

	public static class Resources
	{
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			bool wantText = type.IsAssignableFrom(typeof(TextAsset));
			bool wantPrefab = type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type);
			// Only .json prefabs and .txt text are looked for, so a request for any other asset
			// type, such as a Texture2D or an AudioClip, gives null in this stub, unlike Unity,
			// which loads those from Resources too.
			Object asset = null;
			if (wantPrefab) asset = Cached(path, ".json");
			if (asset == null && wantText) asset = Cached(path, ".txt");
			if (asset is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)asset).GetComponent(type);
			return asset;
		}

		/// <summary>
		/// Nothing is unloaded in this stub: the returned operation is already done and the cache
		/// keeps every loaded asset, unlike Unity, which frees unreferenced assets over the
		/// following frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}

		static Object Cached(string path, string ext)
		{
			string key = path + ext;
			Object asset;
			if (cache.TryGetValue(key, out asset) && Object.Alive(asset)) return asset;
			string file = FindFile(path + ext);
			if (file == null) return null;
			try
			{
				if (ext == ".txt")
				{
					TextAsset ta = new TextAsset();
					ta.content = File.ReadAllText(file);
					ta.name = Path.GetFileName(path);
					asset = ta;
				}
				else asset = PrefabLoader.Load(file, path);
			}
			catch (Exception e)
			{
				Debug.LogError("Resources.Load(\"" + path + "\") failed: " + e.Message);
				return null;
			}
			cache[key] = asset;
			return asset;
		}

		// Exact path first, then the same path ignoring case (Unity's Resources ignore case).
		static string FindFile(string relative)
		{
			string root = Host.ResourcesPath;
			string exact = Path.Combine(root, relative);
			if (File.Exists(exact)) return exact;
			if (!Directory.Exists(root)) return null;
			string dir = root;
			string[] parts = relative.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				bool last = i == parts.Length - 1;
				string match = null;
				foreach (string entry in last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir))
					if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase)) { match = entry; break; }
				if (match == null) return null;
				dir = match;
			}
			return dir;
		}

		internal static void Reset()
		{
			foreach (Object o in cache.Values)
			{
				GameObject go = o as GameObject;
				if (go != null)
				{
					List<GameObject> tree = new List<GameObject>();
					Engine.Collect(go, tree);
					foreach (GameObject g in tree)
					{
						g.destroyed = true;
						foreach (Component c in g.components) c.destroyed = true;
					}
				}
				else if (o != null) o.destroyed = true;
			}
			cache.Clear();
		}
	}

	internal static class PrefabLoader
	{
		internal static GameObject Load(string file, string path)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
				GameObject root = Build(doc.RootElement, null, pending, path);
				root.assetPath = path;
				// Animation clips first, so other fields can name them.
				foreach (KeyValuePair<Component, JsonElement> p in pending)
					if (p.Key is Animation) SetMembers(p.Key, p.Value, root, path);
				foreach (KeyValuePair<Component, JsonElement> p in pending)
					if (!(p.Key is Animation)) SetMembers(p.Key, p.Value, root, path);
				List<GameObject> tree = new List<GameObject>();
				Engine.Collect(root, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						foreach (RequireComponent r in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
							foreach (Type need in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
								if (need != null && !need.IsAbstract && g.GetComponent(need) == null) Engine.AddComponent(g, need, true);
				return root;
			}
		}

		static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> pending, string path)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", true);
			go.transform.SetParentRaw(parent);
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("active", out v)) go.activeFlag = v.GetBoolean();
			if (e.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null, path);
			if (e.TryGetProperty("rotation", out v)) go.transform.localRotation = (Quaternion)Convert(v, typeof(Quaternion), null, path);
			if (e.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), null, path);
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement ce in v.EnumerateArray())
				{
					string typeName = ce.GetProperty("type").GetString();
					Type t = TypeFinder.Find(typeName);
					if (t == null) { Debug.LogWarning("Prefab " + path + ": unknown component type " + typeName); continue; }
					Component c = Engine.AddComponent(go, t, false);
					if (c == null) continue;
					JsonElement en;
					if (c is Behaviour && ce.TryGetProperty("enabled", out en)) ((Behaviour)c).enabledFlag = en.GetBoolean();
					JsonElement fields;
					if (ce.TryGetProperty("fields", out fields)) pending.Add(new KeyValuePair<Component, JsonElement>(c, fields));
				}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement child in v.EnumerateArray()) Build(child, go.transform, pending, path);
			return go;
		}

		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static void SetMembers(object target, JsonElement fields, GameObject root, string path)
		{
			if (fields.ValueKind != JsonValueKind.Object) return;
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				Type type = target.GetType();
				FieldInfo f = null;
				for (Type t = type; t != null && f == null; t = t.BaseType)
					f = t.GetField(p.Name, All | BindingFlags.DeclaredOnly);
				try
				{
					if (f != null && !f.IsStatic && !f.IsInitOnly)
					{
						f.SetValue(target, Convert(p.Value, f.FieldType, root, path));
						continue;
					}
					PropertyInfo pi = type.GetProperty(p.Name, All);
					if (pi != null && pi.CanWrite)
					{
						pi.SetValue(target, Convert(p.Value, pi.PropertyType, root, path));
						continue;
					}
					Debug.LogWarning("Prefab " + path + ": " + type.Name + " has no field " + p.Name);
				}
				catch (Exception e)
				{
					Debug.LogWarning("Prefab " + path + ": " + type.Name + "." + p.Name + ": " + e.Message);
				}
			}
		}

		static float F(JsonElement a, int i) { return a.GetArrayLength() > i ? a[i].GetSingle() : 0f; }

		internal static object Convert(JsonElement v, Type t, GameObject root, string path)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetDouble() != 0 : v.GetBoolean();
			if (t.IsEnum)
			{
				if (v.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, v.GetInt64());
				return Enum.Parse(t, v.GetString(), true);
			}
			if (t.IsPrimitive)
			{
				double d = v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture) : v.GetDouble();
				if (t == typeof(float) || t == typeof(double)) return System.Convert.ChangeType(d, t);
				return System.Convert.ChangeType(Math.Round(d), t);
			}
			if (v.ValueKind == JsonValueKind.Array)
			{
				if (t == typeof(Vector2)) return new Vector2(F(v, 0), F(v, 1));
				if (t == typeof(Vector3)) return new Vector3(F(v, 0), F(v, 1), F(v, 2));
				if (t == typeof(Quaternion)) return v.GetArrayLength() == 4 ? new Quaternion(F(v, 0), F(v, 1), F(v, 2), F(v, 3)) : Quaternion.Euler(F(v, 0), F(v, 1), F(v, 2));
				if (t == typeof(Color)) return new Color(F(v, 0), F(v, 1), F(v, 2), v.GetArrayLength() > 3 ? F(v, 3) : 1f);
				if (t == typeof(Rect)) return new Rect(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
				if (t.IsArray || Serializer.IsList(t))
				{
					Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
					List<object> items = new List<object>();
					foreach (JsonElement item in v.EnumerateArray()) items.Add(Convert(item, e, root, path));
					if (t.IsArray)
					{
						Array a = Array.CreateInstance(e, items.Count);
						for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
						return a;
					}
					IList list = (IList)Serializer.New(t);
					foreach (object item in items) list.Add(item);
					return list;
				}
			}
			if (t == typeof(AnimationClip) && v.ValueKind == JsonValueKind.String && root != null)
			{
				string clipName = v.GetString();
				foreach (Animation a in root.GetComponentsInChildren<Animation>(true))
					foreach (AnimationClip c in a.clips)
						if (c != null && c.name == clipName) return c;
				Debug.LogWarning("Prefab " + path + ": no animation clip \"" + clipName + "\"");
				return null;
			}
			if (typeof(Object).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.String)
			{
				string s = v.GetString();
				if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), t == typeof(Object) ? typeof(GameObject) : t);
				GameObject go = root == null ? null : Engine.FindPath(root.transform, s);
				if (go == null && root != null && s.StartsWith(root.name + "/")) go = Engine.FindPath(root.transform, s.Substring(root.name.Length + 1));
				if (go == null)
				{
					Debug.LogWarning("Prefab " + path + ": no object at path \"" + s + "\"");
					return null;
				}
				if (t.IsAssignableFrom(typeof(GameObject))) return go;
				Component c = go.GetComponent(t);
				if (c == null) Debug.LogWarning("Prefab " + path + ": object \"" + s + "\" has no " + t.Name);
				return c;
			}
			if (v.ValueKind == JsonValueKind.Object && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
			{
				object obj = Serializer.New(t);
				if (!typeof(Object).IsAssignableFrom(t)) Serializer.ApplyDefaults(obj, 0);
				SetMembers(obj, v, root, path);
				return obj;
			}
			throw new FormatException("cannot read " + v.ValueKind + " as " + t.Name);
		}
	}

	internal static class TypeFinder
	{
		static Dictionary<string, Type> cache = new Dictionary<string, Type>();
		static bool loaded;

		// Loads the project's assemblies that nothing has touched yet (references and the dlls next to the program),
		// so their component types can be found by name.
		static void LoadReferenced()
		{
			loaded = true;
			Queue<Assembly> todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			HashSet<string> seen = new HashSet<string>();
			foreach (Assembly a in todo) seen.Add(a.GetName().Name);
			try
			{
				foreach (string file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
				{
					string n = System.IO.Path.GetFileNameWithoutExtension(file);
					if (IsSystem(n) || !seen.Add(n)) continue;
					try { todo.Enqueue(Assembly.Load(AssemblyName.GetAssemblyName(file))); }
					catch (Exception) { }
				}
			}
			catch (Exception) { }
			while (todo.Count > 0)
			{
				Assembly a = todo.Dequeue();
				if (IsSystem(a.GetName().Name)) continue;
				foreach (AssemblyName r in a.GetReferencedAssemblies())
				{
					if (IsSystem(r.Name) || !seen.Add(r.Name)) continue;
					try { todo.Enqueue(Assembly.Load(r)); }
					catch (Exception) { }
				}
			}
		}

		static bool IsSystem(string n)
		{
			return n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n == "netstandard" || n == "mscorlib" || n.StartsWith("testhost");
		}

		internal static Type Find(string name)
		{
			Type found;
			if (cache.TryGetValue(name, out found)) return found;
			if (!loaded) LoadReferenced();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (IsSystem(a.GetName().Name)) continue;
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			if (found == null) return null;
			cache[name] = found;
			return found;
		}
	}
}
