// Stand-in for the Unity engine (UnityEngine): what Object.Instantiate does. A GameObject is cloned with its whole
// hierarchy; serialized fields are copied by value, and references to objects inside the cloned hierarchy are
// pointed at their clones, as Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> s_serialized = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> s_engineFields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity's serializer would save: public or [SerializeField], not static, const, readonly or [NonSerialized].</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (s_serialized.TryGetValue(type, out FieldInfo[] fields)) return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						list.Add(f);
			return s_serialized[type] = list.ToArray();
		}

		// Engine components keep their state in plain fields; all of them are copied but the object's own bookkeeping.
		static FieldInfo[] EngineFields(Type type)
		{
			if (s_engineFields.TryGetValue(type, out FieldInfo[] fields)) return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (t != typeof(Transform) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						list.Add(f);
			return s_engineFields[type] = list.ToArray();
		}

		static IEnumerable<FieldInfo> FieldsToCopy(Type type)
		{
			return type.Assembly == typeof(Object).Assembly ? EngineFields(type) : SerializedFields(type);
		}

		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace = false)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				CopyFields(so, copy, SerializedFields(so.GetType()), new Dictionary<object, object>());
				copy.name = so.name + "(Clone)";
				ScriptableObject.Register(copy);
				return copy;
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var plain = (Object)Activator.CreateInstance(original.GetType(), true);
				foreach (FieldInfo f in EngineFields(original.GetType())) f.SetValue(plain, f.GetValue(original));
				plain.name = original.name + "(Clone)";
				return plain;
			}

			var map = new Dictionary<object, object>();
			GameObject clone;
			Runtime.s_deferMessages++;
			try
			{
				clone = CloneHierarchy(source, map);
				foreach (KeyValuePair<object, object> pair in map.ToArray())
					if (pair.Key is Component src && !(src is Transform) || pair.Key is RectTransform)
					{
						CopyFields(pair.Key, pair.Value, FieldsToCopy(pair.Key.GetType()), map);
						if (pair.Key is Behaviour b) ((Behaviour)pair.Value).m_enabled = b.m_enabled;
					}
				clone.name = source.name + "(Clone)";
				Transform ct = clone.transform, st = source.transform;
				if (position.HasValue)
				{
					if (parent != null) ct.SetParent(parent, false);
					ct.position = position.Value;
					ct.rotation = rotation.Value;
				}
				else if (parent != null && !worldSpace)
				{
					ct.SetParent(parent, false);
					ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
				}
				else
				{
					ct.position = st.position; ct.rotation = st.rotation; ct.localScale = st.lossyScale;
					if (parent != null) ct.SetParent(parent, true);
				}
			}
			finally { Runtime.s_deferMessages--; }
			if (Runtime.s_deferMessages == 0) Runtime.AwakenRoots(new[] { clone });
			return original is Component c ? (Object)map[c] : clone;
		}

		static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
		{
			Type transformType = source.transform.GetType();
			var go = new GameObject(source.name, transformType == typeof(Transform) ? new Type[0] : new[] { transformType });
			map[source] = go;
			map[source.transform] = go.transform;
			go.m_activeSelf = source.m_activeSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			go.transform.m_localPosition = source.transform.m_localPosition;
			go.transform.m_localRotation = source.transform.m_localRotation;
			go.transform.m_localScale = source.transform.m_localScale;
			foreach (Component c in source.LiveComponents().Where(c => !(c is Transform)))
			{
				Component copy = Runtime.CreateComponent(c.GetType());
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				Runtime.ComponentAdded(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_children)
			{
				GameObject childClone = CloneHierarchy(child.gameObject, map);
				Runtime.Reparent(childClone.transform, go.transform);
			}
			return go;
		}

		static void CopyFields(object from, object to, IEnumerable<FieldInfo> fields, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in fields) f.SetValue(to, CloneValue(f.GetValue(from), map));
		}

		static object CloneValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate || value is Type) return value;
			// A plain object reached twice is copied once and shared here, unlike Unity, which
			// serializes plain [Serializable] classes inline and gives each field of the clone its
			// own copy.
			if (map.TryGetValue(value, out object done)) return done;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(t);
				map[value] = copy;
				foreach (object item in list) copy.Add(CloneValue(item, map));
				return copy;
			}
			// Dictionaries are copied here; Unity does not serialize them, so a cloned script's
			// dictionary field keeps the value its field initializer gives.
			if (value is IDictionary dict)
			{
				var copy = (IDictionary)Activator.CreateInstance(t);
				map[value] = copy;
				foreach (DictionaryEntry e in dict) copy[CloneValue(e.Key, map)] = CloneValue(e.Value, map);
				return copy;
			}
			if (t.IsValueType || t.IsSerializable || t.Assembly == typeof(Object).Assembly)
			{
				object copy = t.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				if (!t.IsValueType) map[value] = copy;
				// Inside a nested class every field but the [NonSerialized] ones is copied,
				// private ones too; Unity copies only public and [SerializeField] fields there.
				for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsNotSerialized || t.Assembly == typeof(Object).Assembly) f.SetValue(copy, CloneValue(f.GetValue(value), map));
				return copy;
			}
			// An object of a class that is not serializable is shared with the original here; in
			// Unity such a field is not serialized and the clone keeps its initializer value.
			return value;
		}
	}
}
