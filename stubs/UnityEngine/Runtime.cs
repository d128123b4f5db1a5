// Stand-in for the Unity engine (UnityEngine): the player's inner loop. It keeps the loaded scenes and their objects,
// sends MonoBehaviour messages by reflection in Unity's order, runs coroutines, destroys at the end of the frame and
// loads scenes from the builders the host registered. The host drives it through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal class SceneData
		{
			public string name;
			public int buildIndex = -1;
			public bool loaded = true;
			public readonly List<GameObject> roots = new List<GameObject>();
		}

		internal static readonly List<SceneData> s_scenes = new List<SceneData>();
		internal static SceneData s_activeScene;
		static SceneData s_dontDestroyScene;
		internal static readonly List<ScriptableObject> s_scriptableObjects = new List<ScriptableObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<IEngineUpdate> s_engineUpdates = new List<IEngineUpdate>();
		static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>();
		internal static readonly List<string> s_sceneOrder = new List<string>();
		static string s_pendingScene;
		static LoadSceneMode s_pendingMode;
		internal static int s_deferMessages;   // while a scene is built or a clone made, messages wait
		internal static int s_assetMode;       // while the host builds a prefab, objects are assets outside every scene

		internal static void Reset()
		{
			foreach (SceneData s in s_scenes.ToArray())
				foreach (GameObject go in s.roots.ToArray()) DestroyNow(go);
			s_scenes.Clear();
			s_activeScene = null;
			s_dontDestroyScene = null;
			s_scriptableObjects.Clear();
			s_behaviours.Clear();
			s_engineUpdates.Clear();
			s_pendingDestroy.Clear();
			s_sceneBuilders.Clear();
			s_sceneOrder.Clear();
			s_pendingScene = null;
			s_deferMessages = 0;
			s_assetMode = 0;
			Coroutine.s_running.Clear();
			SceneManager.ClearEvents();
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
			EventSystems.EventSystem.current = null;
			EventSystems.EventSystem.s_queuedPress = EventSystems.EventSystem.s_pressed = null;
			EventSystems.EventSystem.BeginFrame();
			LayerMask.ResetNames();
			AI.NavMesh.ResetAreas();
		}

		static SceneData ActiveScene()
		{
			if (s_activeScene == null)
			{
				s_activeScene = new SceneData { name = "Untitled" };
				s_scenes.Add(s_activeScene);
			}
			return s_activeScene;
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (SceneData s in s_scenes.ToArray())
				foreach (GameObject root in s.roots.ToArray())
					foreach (GameObject go in Subtree(root)) yield return go;
		}
		internal static IEnumerable<GameObject> Subtree(GameObject go)
		{
			if (go.m_destroyed) yield break;
			yield return go;
			foreach (Transform child in go.transform.m_children.ToArray())
				foreach (GameObject g in Subtree(child.gameObject)) yield return g;
		}

		static bool IsAsset(GameObject go) { return go.transform.root.gameObject.m_isAsset; }
		static bool MessagesOn(GameObject go) { return s_deferMessages == 0 && !IsAsset(go); }

		// ---------------------------------------------------------------- objects and components
		internal static void RegisterNewGameObject(GameObject go)
		{
			if (s_assetMode > 0) { go.m_isAsset = true; return; }
			go.m_scene = ActiveScene();
			go.m_scene.roots.Add(go);
		}

		internal static Component CreateComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			if (type.Assembly != typeof(Runtime).Assembly) SerializedDefaults(c);
			return c;
		}

		/// <summary>Like Unity's serializer, gives serialized strings, arrays and lists that the code leaves null an empty value.</summary>
		internal static void SerializedDefaults(object o)
		{
			foreach (FieldInfo f in Cloner.SerializedFields(o.GetType()))
			{
				if (f.GetValue(o) != null) continue;
				Type t = f.FieldType;
				// Only null strings, arrays and List<> fields are filled. Unity's serializer also
				// creates instances for null fields of serializable class types, and those stay
				// null here.
				if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb) s_behaviours.Add(mb);
			if (c is IEngineUpdate e) s_engineUpdates.Add(e);
			if (c is Behaviour b && MessagesOn(c.gameObject) && c.gameObject.activeInHierarchy) Activate(b);
		}

		internal static Transform ReplaceTransform(GameObject go, Type type)
		{
			Transform old = go.m_transform;
			var t = (Transform)CreateComponent(type);
			t.m_gameObject = go;
			t.m_localPosition = old.m_localPosition; t.m_localRotation = old.m_localRotation; t.m_localScale = old.m_localScale;
			t.m_parent = old.m_parent;
			t.m_children.AddRange(old.m_children);
			foreach (Transform child in t.m_children) child.m_parent = t;
			if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = t;
			go.m_components[go.m_components.IndexOf(old)] = t;
			go.m_transform = t;
			old.m_destroyed = true;
			return t;
		}

		internal static void Reparent(Transform t, Transform newParent)
		{
			GameObject go = t.gameObject;
			GameObject oldRoot = t.root.gameObject;
			SceneData scene = oldRoot.m_scene;
			bool asset = oldRoot.m_isAsset;
			if (t.m_parent != null) t.m_parent.m_children.Remove(t);
			else scene?.roots.Remove(go);
			t.m_parent = newParent;
			if (newParent != null) { newParent.m_children.Add(t); go.m_scene = null; go.m_isAsset = false; }
			else { go.m_scene = scene; go.m_isAsset = asset; scene?.roots.Add(go); }
		}

		internal static int RootIndex(Transform t)
		{
			SceneData s = t.gameObject.m_scene;
			return s == null ? 0 : s.roots.IndexOf(t.gameObject);
		}

		internal static void MoveToDontDestroyOnLoad(GameObject go)
		{
			if (go.m_scene == null) return;
			if (s_dontDestroyScene == null)
			{
				s_dontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
				s_scenes.Add(s_dontDestroyScene);
			}
			go.m_scene.roots.Remove(go);
			go.m_scene = s_dontDestroyScene;
			s_dontDestroyScene.roots.Add(go);
		}

		// ---------------------------------------------------------------- messages
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo FindMessage(Type type, string message)
		{
			if (s_methods.TryGetValue((type, message), out MethodInfo m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == message && !x.IsGenericMethod);
				if (m != null) break;
			}
			s_methods[(type, message)] = m;
			return m;
		}

		/// <summary>Sends a message to one component, as Unity does: a thrown exception is logged and the frame goes on.</summary>
		internal static object Send(Component c, string message, params object[] args)
		{
			MethodInfo m = FindMessage(c.GetType(), message);
			if (m == null) return null;
			object[] callArgs = m.GetParameters().Length == 0 ? null : args;
			try { return m.Invoke(c, callArgs); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		static void Activate(Behaviour b)
		{
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				Send(b, "Awake");
			}
			if (b.m_enabled && !b.m_enableCalled && !b.m_destroyed && b.gameObject.activeInHierarchy)
			{
				b.m_enableCalled = true;
				Send(b, "OnEnable");
			}
		}

		static void Deactivate(Behaviour b)
		{
			if (b.m_enableCalled)
			{
				b.m_enableCalled = false;
				Send(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.gameObject == null || !MessagesOn(b.gameObject) || !b.gameObject.activeInHierarchy) return;
			if (b.m_enabled) Activate(b); else Deactivate(b);
		}

		internal static void HierarchyActivationChanged(GameObject go, bool nowActive)
		{
			if (!MessagesOn(go)) return;
			if (nowActive) ActivateSubtree(go);
			else DeactivateSubtree(go);
		}

		static void ActivateSubtree(GameObject go)
		{
			if (go.m_destroyed || !go.m_activeSelf) return;
			foreach (Behaviour b in go.m_components.OfType<Behaviour>().ToArray())
				if (!b.m_destroyed && go.activeInHierarchy) Activate(b);
			foreach (Transform child in go.transform.m_children.ToArray()) ActivateSubtree(child.gameObject);
		}

		static void DeactivateSubtree(GameObject go)
		{
			if (go.m_destroyed) return;
			foreach (Behaviour b in go.m_components.OfType<Behaviour>().ToArray())
			{
				Deactivate(b);
				(b as MonoBehaviour)?.StopAllCoroutines();
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				if (child.gameObject.m_activeSelf) DeactivateSubtree(child.gameObject);
		}

		/// <summary>Awake and OnEnable for everything under these roots that is active and has not had them yet.</summary>
		internal static void AwakenRoots(IEnumerable<GameObject> roots)
		{
			foreach (GameObject root in roots.ToArray())
				if (!root.m_destroyed && root.activeInHierarchy && MessagesOn(root)) ActivateSubtree(root);
		}

		// ---------------------------------------------------------------- destruction
		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			switch (obj)
			{
				case GameObject go:
					foreach (GameObject g in Subtree(go).Reverse().ToArray()) DestroyComponents(g);
					Transform t = go.transform;
					if (t.m_parent != null) t.m_parent.m_children.Remove(t);
					else go.m_scene?.roots.Remove(go);
					foreach (GameObject g in Subtree(go).ToArray()) g.m_destroyed = true;
					go.m_destroyed = true;
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				case Component c:
					DestroyComponent(c);
					c.gameObject.m_components.Remove(c);
					break;
				case ScriptableObject so:
					if (so.m_enableCalled) SendScriptable(so, "OnDisable");
					SendScriptable(so, "OnDestroy");
					so.m_destroyed = true;
					s_scriptableObjects.Remove(so);
					break;
				default:
					obj.m_destroyed = true;
					break;
			}
		}

		static void DestroyComponents(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			if (c is Behaviour b)
			{
				Deactivate(b);
				if (b is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.m_awoken) Send(mb, "OnDestroy");
					s_behaviours.Remove(mb);
				}
			}
			if (c is IEngineUpdate e) s_engineUpdates.Remove(e);
			c.m_destroyed = true;
		}

		internal static void SendScriptable(ScriptableObject so, string message)
		{
			MethodInfo m = FindMessage(so.GetType(), message);
			if (m == null) return;
			try { m.Invoke(so, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}

		// ---------------------------------------------------------------- scenes
		internal static void RequestSceneLoad(string name, LoadSceneMode mode) { s_pendingScene = name; s_pendingMode = mode; }

		internal static void LoadSceneNow(string name, LoadSceneMode mode)
		{
			if (!s_sceneBuilders.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData s in s_scenes.Where(x => x != s_dontDestroyScene).ToArray())
				{
					foreach (GameObject go in s.roots.ToArray()) DestroyNow(go);
					s.loaded = false;
					s_scenes.Remove(s);
				}
			}
			var scene = new SceneData { name = name, buildIndex = s_sceneOrder.IndexOf(name) };
			s_scenes.Add(scene);
			// The loaded scene becomes active in both modes here. After an additive load, Unity
			// leaves the active scene unchanged, so objects created afterwards still go to the
			// earlier scene.
			s_activeScene = scene;
			s_deferMessages++;
			try { build(); }
			finally { s_deferMessages--; }
			AwakenRoots(scene.roots);
			SceneManager.RaiseSceneLoaded(new Scene(scene), mode);
		}

		// ---------------------------------------------------------------- the frame
		internal static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			EventSystems.EventSystem.BeginFrame();
			RunStarts();
			// FixedUpdate and the engine fixed steps run exactly once per frame here. Unity runs
			// them zero or more times per frame, depending on the fixed timestep and the frame's
			// length.
			ForEachBehaviour("FixedUpdate");
			foreach (IEngineUpdate e in s_engineUpdates.ToArray()) if (IsLive(e)) e.EngineFixedUpdate();
			Physics.UpdateTriggers();
			RunStarts();
			Physics.SendMouseEvents();
			ForEachBehaviour("Update");
			RunCoroutines(false);
			foreach (IEngineUpdate e in s_engineUpdates.ToArray()) if (IsLive(e)) e.EngineUpdate();
			ForEachBehaviour("LateUpdate");
			GUI.RunFrame(() => ForEachBehaviour("OnGUI"));
			RunCoroutines(true);
			ProcessDestroys();
			if (s_pendingScene != null)
			{
				RunStarts();   // what this frame created starts before the scene changes, as in Unity's next frame
				string name = s_pendingScene;
				s_pendingScene = null;
				LoadSceneNow(name, s_pendingMode);
			}
		}

		static bool IsLive(IEngineUpdate e) { var b = e as Behaviour; return b == null || b.isActiveAndEnabled; }

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
				{
					if (mb.m_started || !mb.m_awoken || !mb.isActiveAndEnabled || IsAsset(mb.gameObject)) continue;
					mb.m_started = true;
					any = true;
					if (Send(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
				}
			}
		}

		static void ForEachBehaviour(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_started && mb.isActiveAndEnabled && FindMessage(mb.GetType(), message) != null) Send(mb, message);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in Coroutine.s_running.ToArray())
			{
				if (!c.Ready(endOfFrame)) continue;
				try { c.Advance(); }
				catch (Exception e) { c.Stop(); Debug.LogException(e); }
			}
		}

		static void ProcessDestroys()
		{
			var due = s_pendingDestroy.Where(p => p.Value <= Time.time).ToList();
			foreach (var p in due) s_pendingDestroy.Remove(p);
			foreach (var p in due) DestroyNow(p.Key);
		}
	}

	/// <summary>An engine component that the runtime steps each frame (animators, agents, audio, physics).</summary>
	internal interface IEngineUpdate
	{
		void EngineFixedUpdate();
		void EngineUpdate();
	}
}
