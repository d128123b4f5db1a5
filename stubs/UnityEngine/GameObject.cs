// Stand-in for the Unity engine (UnityEngine): GameObject, a named holder of components in a scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal Runtime.SceneData m_scene;   // only set on root objects; null for assets
		internal bool m_isAsset;
		/// <summary>
		/// A plain field in this stub that takes any string, while Unity throws when a tag the
		/// project does not define is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
			m_transform = (Transform)Runtime.CreateComponent(transformType);
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Runtime.RegisterNewGameObject(this);
			foreach (Type t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public Scene scene { get { return new Scene(transform.root.gameObject.m_scene); } }

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (was != activeInHierarchy) Runtime.HierarchyActivationChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == m_transform.GetType()) return null;
				return Runtime.ReplaceTransform(this, componentType);
			}
			Component c = Runtime.CreateComponent(componentType);
			c.m_gameObject = this;
			m_components.Add(c);
			Runtime.ComponentAdded(c);
			return c;
		}

		internal IEnumerable<Component> LiveComponents() { return m_components.Where(c => !c.m_destroyed); }

		public T GetComponent<T>() { return LiveComponents().OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return LiveComponents().FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return LiveComponents().FirstOrDefault(c => c.GetType().Name == type); }
		public T[] GetComponents<T>() { return LiveComponents().OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}
		void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(LiveComponents().OfType<T>());
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.CollectInChildren(found, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			// Inactive objects are searched too here, while Unity's GetComponentInParent() skips
			// components on inactive GameObjects.
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		/// <summary>Finds an active GameObject by name, or by a path of names separated by '/'.</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in Runtime.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
				{
					Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1) t = root.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Runtime.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag gives an empty array here; Unity throws for a tag the project does
			// not define.
			return Runtime.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
