using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Each test starts a fresh engine with its own PlayerPrefs folder, and sees what the game logged.</summary>
	public abstract class GameTest : IDisposable
	{
		/// <summary>
		/// A new folder per test instance, so no test reads another's PlayerPrefs.
		/// </summary>
		protected readonly string PrefsDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		protected readonly List<string> Errors = new List<string>();

		protected GameTest()
		{
			// Set before the engine is reset.
			Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", PrefsDir);
			FreshStatics();
			EngineHost.Reset();
			// Restart subscribes again after its own reset.
			EngineHost.LogMessage += (type, message) => { if (type == LogType.Error || type == LogType.Exception) Errors.Add(message); };
		}

		static List<(FieldInfo field, object value)> s_initialStatics;

		/// <summary>The game's static fields as a new process has them: the values read before any test ran, with a new
		/// empty collection or object where the first value was an empty one (tests fill those).</summary>
		static void FreshStatics()
		{
			// Captured once per process, at the first test, before any test changed a static.
			if (s_initialStatics == null)
			{
				s_initialStatics = new List<(FieldInfo, object)>();
				foreach (Type type in typeof(QuestManager).Assembly.GetTypes())
				{
					// Static fields of an open generic type cannot be read.
					if (type.ContainsGenericParameters) continue;
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) s_initialStatics.Add((f, f.GetValue(null)));
				}
			}
			foreach ((FieldInfo field, object value) in s_initialStatics)
			{
				// An empty List gets a new empty List. Null, strings, delegates, value types,
				// types with no parameterless constructor and filled collections get back the
				// captured value itself.
				bool fresh = value != null && !(value is string) && !(value is Delegate) && !value.GetType().IsValueType && value.GetType().GetConstructor(Type.EmptyTypes) != null
					&& !(value is System.Collections.ICollection c && c.Count > 0);
				field.SetValue(null, fresh ? Activator.CreateInstance(value.GetType()) : value);
			}
		}

		/// <summary>Starts the engine again as a new process would: nothing in memory, the PlayerPrefs file read anew.</summary>
		protected void Restart()
		{
			FreshStatics();
			EngineHost.Reset();
			EngineHost.LogMessage += (type, message) => { if (type == LogType.Error || type == LogType.Exception) Errors.Add(message); };
		}

		protected static T Spawn<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

		/// <summary>The persistent managers of the "Main Game" scene, on the one object QuestManager keeps across scene loads.</summary>
		protected static GameObject Managers(params GameObject[] questPrefabs)
		{
			var managers = new GameObject("Managers");
			managers.AddComponent<QuestManager>().questPrefabs.AddRange(questPrefabs);
			foreach (Type type in new[] { typeof(CharacterManager), typeof(MusicManager), typeof(ConversationSystem), typeof(SaveSystem),
				typeof(StateManager), typeof(WaypointManager), typeof(InventoryManager) })
				managers.AddComponent(type);
			return managers;
		}

		/// <summary>A left click at the screen point of a world position, pressed in one frame and released in the next.</summary>
		protected static void Click(Camera camera, Vector3 world)
		{
			// Press and release fall in separate frames.
			EngineHost.MousePosition = camera.WorldToScreenPoint(world);
			EngineHost.MouseDown(0);
			EngineHost.Step();
			EngineHost.MouseUp(0);
			EngineHost.Step();
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
			// Removes the test's PlayerPrefs folder and everything in it.
			if (Directory.Exists(PrefsDir)) Directory.Delete(PrefsDir, true);
		}
	}
}
