/*
 * Runs designer tools and levels through Host's Player and checks the screen text that Do returns
 * together with the files each run writes into the working folder. StartLevel starts a level
 * directly, asserts that exactly one exception was logged, clears the log and then waits, so later
 * checks see only the level's own output. The tests check the quest checker's reports, the
 * DevTools quest left active, the gizmo pass and a quest replay.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The designers' other tools: the quest checker, a level started directly with DevTools, the gizmos.</summary>
	public class ToolTests : ToolTest
	{
		[Fact]
		public void TheQuestCheckerWritesAReportPerQuestOfItsObjectivesActionsSceneByScene()
		{
			Start("QuestChecker");
			// Start has already waited 0.1; the extra half second gives the checker time to write
			// one report file per quest before the files are read.
			string screen = Do("wait 0.5");
			Assert.StartsWith("== scene: Town Hall", screen);
			// Both reports list the same Scene lines in the same order, an empty name included,
			// and objectives appear only under the scene that holds them, with their actions
			// indented one tab further.
			Assert.Equal("Scene: \nScene: Office\n\tObjective: 01_MeetTheCandidate Description: MeetTheCandidate\n"
				+ "\t\tUnlock: Show Marker\n\t\tCompleted: Hide Marker\n\t\tCompleted: Save Game\n\t\tCompleted: Unlock 02_ReadTheFile\n"
				+ "\tObjective: 02_ReadTheFile Description: ReadTheFile\n\t\tUnlock: Show Path To Filing Cabinet\n\t\tCompleted: Hide Path\n"
				+ "Scene: Town Hall\n", File.ReadAllText("The Interview.txt"));
			Assert.Equal("Scene: \nScene: Office\nScene: Town Hall\n\tObjective: 01_JoinTheCommittee Description: JoinTheCommittee\n"
				+ "\t\tUnlock: Show Marker\n\t\tCompleted: Hide Marker\n\t\tCompleted: Save Game\n", File.ReadAllText("The Committee.txt"));
		}

		/// <summary>A level started from the editor: before "Main Game" has made the managers, the level's almanac list
		/// (UpdateView reads BiasManager.m_singleton) logs a NullReferenceException, as it would in the editor's console.</summary>
		string StartLevel(string level)
		{
			Game = new Player(Log, level, true);
			string log = Log.ToString();
			Assert.Contains("AlmanacListUIController.UpdateView", log);
			// Splitting on the marker gives two pieces only when "[Exception]" occurs exactly
			// once, so this asserts a single logged exception.
			Assert.Equal(2, log.Split("[Exception]").Length);
			// Clearing the shared log keeps that expected exception out of every check the calling
			// test makes later.
			Log.GetStringBuilder().Clear();
			// The test below expects the level, after this wait, to be back in its own scene with
			// the DevTools quest begun.
			return Do("wait 1.5");
		}

		[Fact]
		public void ALevelStartedFromTheEditorGoesThroughMainGameAndComesBackWithTheDevToolsQuestBegun()
		{
			string screen = StartLevel("Office");
			Assert.StartsWith("== scene: Office", screen);
			Assert.Contains("Dana at (6, 4) Idle\n", screen);
			Assert.Contains("Alex at (0, -6) Idle\nprops: Marker: 01_MeetTheCandidate, Old Poster, Lounge Door\nquest: The Interview\n  - 01_MeetTheCandidate: Started", screen);
			Assert.Same(DevTools.m_currentQuest, QuestManager.GetActiveQuest());
			Assert.Equal("DevTools", DevTools.m_currentQuest.transform.parent.name);
			Assert.True(GoToMainMenu.devToolStart);
			// The check uses StartsWith, so lines after the objective names, "end" and the two
			// numbers are not checked.
			Assert.StartsWith("01_MeetTheCandidate\n02_ReadTheFile\n02_CheckTheReferences\n01_JoinTheCommittee\nend\n3\n4", File.ReadAllText("QuestObjectives.txt"));
		}

		[Fact]
		public void TheGizmoPassDrawsTheDesignActionsIconsAndBounds()
		{
			StartLevel("Office");
			string screen = Do("gizmos");
			string[] drawn =
			{
				"icon spawnPointIconPlayer.png at (0, 0.5, -6)\ngizmo wire sphere at (0, 0, -6) radius 0.5 blue\ngizmo ray from (0, 0, -6) along (0, 0, 1.73) yellow",
				"icon spawnPointIcon.png at (6, 0.5, 4)",
				"icon triggerEnter.png at (15, 2, -15)\ngizmo wire cube at (15, 1.5, -15) size (4, 2, 2) blue",
				"icon critBiasIcon.png at (-15, 2, -15)\ngizmo wire cube at (-15, 1.5, -15) size (4, 2, 2) blue",
				"wire sphere at (0, 0, 15) radius 0.5 green\ngizmo icon teleportPlayer.png at (0, 0.5, 15)",
				"wire sphere at (10, 0, 10) radius 0.5 green\ngizmo icon moveToIcon.png at (10, 0.5, 10)",
				"icon spawnItemIcon.png at (-10, 0.5, 10)\ngizmo wire sphere at (-10, 0, 10) radius 0.5 blue",
				"icon examineIcon.png at (-6, 0.5, 2)\ngizmo wire sphere at (-6, 0, 2) radius 0.5 blue",
			};
			// Each entry is prefixed with "gizmo " and must end in a newline, so it has to match
			// whole lines; entries with an embedded "\ngizmo" must appear as consecutive lines.
			foreach (string gizmo in drawn) Assert.Contains("gizmo " + gizmo + "\n", screen);
		}

		[Fact]
		public void TheDevToolsQuestReplayedInItsLevelIsBegunAfreshAndStaysTheDevToolsQuest()
		{
			StartLevel("Office");
			// Do takes several commands and runs them in order: quest 0 is replayed first, then
			// the wait lets the level settle.
			string screen = Do("call QuestManager.ReplayQuest 0", "wait 1.5");
			Assert.StartsWith("== scene: Office", screen);
			Assert.Contains("quest: The Interview\n  - 01_MeetTheCandidate: Started", screen);
			Assert.Same(DevTools.m_currentQuest, QuestManager.GetActiveQuest());
		}
	}
}
