// Stands in for the Unity engine's serializer: which fields are serialized, the defaults it gives them,
// and the deep copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		/// <summary>
		/// Nesting stops after 7 levels in this stub, while Unity's serializer goes down 10 levels
		/// before it stops.
		/// </summary>
		const int MaxDepth = 7;
		static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// Public or [SerializeField], not static/readonly/[NonSerialized], of a type Unity serializes; base classes included.
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] found;
			if (fieldCache.TryGetValue(type, out found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (IsSerializable(f.FieldType)) list.Add(f);
				}
			found = list.ToArray();
			fieldCache[type] = found;
			return found;
		}

		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static bool IsSerializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
			return IsElement(t);
		}

		static bool IsElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray || t.IsGenericType || t.IsPointer || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Assembly == typeof(object).Assembly) return false;
			// Every struct from outside the core library counts as serializable in this stub, with
			// or without [Serializable]; Unity serializes a user-defined struct only when it
			// carries [Serializable], apart from its own types such as Vector3.
			if (t.IsValueType) return true;
			return IsSerializableClass(t);
		}

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != typeof(object).Assembly && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		internal static object New(Type t) { return Activator.CreateInstance(t, true); }

		// What Unity's serializer gives fields that hold null: empty arrays and lists, "", new [Serializable] objects.
		internal static void ApplyDefaults(object obj, int depth)
		{
			if (depth > MaxDepth) return;
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(obj);
				if (v == null)
				{
					if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (IsList(t)) v = New(t);
					else if (t == typeof(string)) v = "";
					else if (IsSerializableClass(t) && depth < MaxDepth) v = New(t);
					else continue;
					f.SetValue(obj, v);
				}
				if (IsSerializableClass(t)) ApplyDefaults(v, depth + 1);
				else if (v is IList && !(v is string))
				{
					Type e = t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
					if (e == null || !IsSerializableClass(e)) continue;
					IList items = (IList)v;
					for (int i = 0; i < items.Count; i++)
					{
						if (items[i] == null) items[i] = New(e);
						ApplyDefaults(items[i], depth + 1);
					}
				}
			}
		}

		#region Instantiate

		internal static GameObject CloneTree(GameObject source, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneObject(source, null, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				CopyFields(p.Key, p.Value, map, 0);
				Behaviour b = p.Key as Behaviour;
				if (b != null) ((Behaviour)p.Value).enabledFlag = b.enabledFlag;
				p.Key.CopyEngineState(p.Value, map);
			}
			return root;
		}

		static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.name, true);
			go.tag = source.tag;
			go.activeFlag = source.activeFlag;
			go.transform.SetParentRaw(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = Engine.CreateRaw(go, c.GetType());
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.transform.children)
				CloneObject(child.gameObject, go.transform, map, pairs);
			return go;
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
		}

		static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (t.IsArray)
			{
				Array src = (Array)v;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), t.GetElementType(), map, depth), i);
				return dst;
			}
			if (IsList(t))
			{
				IList src = (IList)v;
				IList dst = (IList)New(t);
				Type e = t.GetGenericArguments()[0];
				foreach (object item in src) dst.Add(CopyValue(item, e, map, depth));
				return dst;
			}
			if (IsSerializableClass(t))
			{
				if (depth >= MaxDepth) return null;
				object copy = New(t);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return v;
		}

		#endregion
	}
}
