// Stand-in for Unity's engine (UnityEngine): what Unity's serializer does to scripts: defaults before Awake and the field copy of Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	static class Serializer {
		static Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

		// A script's serialized fields: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.
		// Engine components keep all their fields (their state stands for Unity's native data).
		static FieldInfo[] Fields(Type type) {
			FieldInfo[] fields;
			if (!cache.TryGetValue(type, out fields)) {
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => t.Namespace == "UnityEngine" && t.IsSubclassOf(typeof(Component)) || !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
							&& (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)));
				cache[type] = fields = list.ToArray();
			}
			return fields;
		}
		static bool Serializable(Type t) {
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsList(t) && Serializable(t.GetGenericArguments()[0])
				|| t.IsArray && t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType()) || IsClass(t);
		}
		static bool IsList(Type t) {
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}
		// A [Serializable] class of the game (or engine), not one of .NET's.
		static bool IsClass(Type t) {
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		// Null strings become "", null arrays and lists empty ones, null [Serializable] objects new ones (Unity's depth limit is 7).
		internal static void Defaults(object o, int depth) {
			foreach (FieldInfo f in Fields(o.GetType())) {
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v == null && (t == typeof(string) || t.IsArray || IsList(t) || IsClass(t) && depth < 7))
					f.SetValue(o, v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true));
				if (v != null && IsClass(t) && depth < 7)
					Defaults(v, depth + 1);
			}
		}

		// The hierarchy with new (not yet woken) components; map pairs each original with its copy.
		internal static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.active = src.active;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.SetParent(parent);
			go.transform.CopyLocal(src.transform);
			foreach (Component c in src.comps)
				if (!(c is Transform))
					map[c] = go.Add(c.GetType());
			foreach (Transform child in src.transform)
				CloneTree(child.gameObject, go.transform, map);
			return go;
		}
		internal static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map) {
			if (src is Behaviour)
				((Behaviour)dst).enabled = ((Behaviour)src).enabled;
			Copy(src, dst, map, 0);
		}
		static void Copy(object src, object dst, Dictionary<Object, Object> map, int depth) {
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, Value(f.GetValue(src), map, depth));
		}
		// References into the cloned hierarchy point at the copies; arrays, lists and [Serializable] objects are copied.
		static object Value(object v, Dictionary<Object, Object> map, int depth) {
			Object o = v as Object;
			if (v == null || o != null)
				return o != null && map.TryGetValue(o, out o) ? o : v;
			Type t = v.GetType();
			if (v is Array) {
				Array a = Array.CreateInstance(t.GetElementType(), ((Array)v).Length);
				for (int i = 0; i < a.Length; i++)
					a.SetValue(Value(((Array)v).GetValue(i), map, depth), i);
				return a;
			}
			if (IsList(t) || IsClass(t) && depth < 7) {
				object copy = Activator.CreateInstance(t, true);
				if (IsList(t))
					foreach (object item in (IList)v)
						((IList)copy).Add(Value(item, map, depth));
				else
					Copy(v, copy, map, depth + 1);
				return copy;
			}
			return IsClass(t) ? null : v;
		}
	}
}
