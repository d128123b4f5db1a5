/*
 * Checks two persistence paths on a GameTest host. One is StateManager's world flags and counters
 * surviving a Restart and then being cleared. The other is SaveSystem writing a GameSystem's data
 * as XML under Resources and reading it back, either as one object or as a whole folder. Each
 * manager is spawned and stepped once before its static methods are called, so its startup runs
 * first.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PersistenceTests : GameTest
	{
		[Fact]
		public void StateManagerKeepsWorldStateAcrossARestartAndClearsIt()
		{
			Spawn<StateManager>("StateManager");
			EngineHost.Step();
			StateManager.SetSpokenToState("Farmer;Convo1");
			StateManager.SetTriggerState(StateManagerSaveStates.TriggerEnterCount, "Gate", 1);
			// A later set for the same trigger replaces the count, so 3 is the value that
			// survives.
			StateManager.SetTriggerState(StateManagerSaveStates.TriggerEnterCount, "Gate", 3);
			StateManager.SetTriggerState(StateManagerSaveStates.TriggerExitCount, "Gate", 2);
			StateManager.SetImportantQuestObjectState("Marker", false);

			Restart();
			Spawn<StateManager>("StateManager");
			EngineHost.Step();
			Assert.True(StateManager.GetSpokenToState("Farmer;Convo1"));
			// Unset keys read false for spoken-to but true for quest objects, so a quest object
			// counts as shown unless it was switched off.
			Assert.False(StateManager.GetSpokenToState("Baker;Convo1"));
			Assert.Equal(3, StateManager.GetTriggerState(StateManagerSaveStates.TriggerEnterCount, "Gate"));
			Assert.Equal(2, StateManager.GetTriggerState(StateManagerSaveStates.TriggerExitCount, "Gate"));
			Assert.False(StateManager.GetImportantQuestObjectState("Marker"));
			Assert.True(StateManager.GetImportantQuestObjectState("Unknown"));

			StateManager.ClearSaveStates();
			Assert.False(StateManager.GetSpokenToState("Farmer;Convo1"));
			// After clearing, trigger counts read -1, which is distinct from a stored 0.
			Assert.Equal(-1, StateManager.GetTriggerState(StateManagerSaveStates.TriggerEnterCount, "Gate"));
			Assert.Equal(-1, StateManager.GetTriggerState(StateManagerSaveStates.TriggerExitCount, "Gate"));
			Assert.True(StateManager.GetImportantQuestObjectState("Marker"));
		}

		// A game system in the shape of the game's own (BiasManager, Conversation...): its data is a VersionData.
		class VersionSystem : GameSystem
		{
			public VersionData m_data = new VersionData();
			public object[] m_directory;
			public string m_name = "TestVersionData";
			public override object GetSaveData() { return m_data; }
			/// <summary>
			/// Loading replaces the whole object, which lets the Assert.Same check below tell
			/// whether a load happened.
			/// </summary>
			public override void LoadSaveData(object toLoad) { m_data = (VersionData)toLoad; }
			public override void LoadDirectoryData(object[] toLoad) { m_directory = toLoad; }
			public override System.Type GetSaveDataType() { return typeof(VersionData); }
			public override string GetName() { return m_name; }
		}

		[Fact]
		public void SaveSystemWritesXmlUnderResourcesAndReadsItBack()
		{
			Spawn<SaveSystem>("SaveSystem");
			VersionSystem system = Spawn<VersionSystem>("Versions");
			EngineHost.Step();
			string resources = Path.Combine(Application.dataPath, "Resources");
			// SaveSystem reports its folder with forward slashes, so the expected path is
			// normalised the same way.
			Assert.Equal(resources.Replace('\\', '/'), SaveSystem._FileLocation);
			string folder = Path.Combine(resources, "TestVersions");
			Directory.CreateDirectory(folder);
			try
			{
				system.m_data._iUser.version = 2.5f;
				// The name given here becomes TestVersionData.xml directly under Resources.
				SaveSystem.ForceSaveOfSystemObject(system, "TestVersionData");
				Assert.Contains("<version>2.5</version>", File.ReadAllText(Path.Combine(resources, "TestVersionData.xml")));
				system.m_data = new VersionData();
				SaveSystem.ForceLoadOfSystem(system);
				Assert.Equal(2.5f, system.m_data._iUser.version);
				// Loading a name that has no file must leave the current data object in place.
				// Assert.Same checks this by reference.
				VersionData kept = system.m_data = new VersionData();
				system.m_name = "TestMissingData";
				SaveSystem.ForceLoadOfSystem(system);
				Assert.Same(kept, system.m_data);

				foreach (float v in new[] { 1f, 3f })
				{
					var data = new VersionData();
					data._iUser.version = v;
					// Names passed to SerializeObject are relative to Resources, so these files
					// land in the TestVersions folder.
					SaveSystem.SerializeObject(data, typeof(VersionData), "TestVersions/v" + v);
				}
				system.m_name = "TestVersions";
				SaveSystem.ForceLoadOfDirectory(system, typeof(VersionData));
				// The order of loaded directory entries is not relied on, so the versions are
				// sorted before comparing.
				Assert.Equal(new[] { 1f, 3f }, system.m_directory.Cast<VersionData>().Select(d => d._iUser.version).OrderBy(v => v));
			}
			finally
			{
				// These files sit under Application.dataPath, so they are removed even when an
				// assertion fails.
				File.Delete(Path.Combine(resources, "TestVersionData.xml"));
				Directory.Delete(folder, true);
			}
		}
	}
}
