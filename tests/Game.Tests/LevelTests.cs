/*
 * Plays the first chapter through Host's typed-command player. Each test opens the title, enters
 * the Office with NewGame, sends click and wait commands through Do, and then checks the returned
 * text screen, scene objects, PlayerPrefs keys and the static managers. Do is inherited from
 * HostTest and fails the test on any logged error or exception, so every step also checks that
 * nothing went wrong. The assertions match scene object names, spawn positions and popup option
 * order exactly, so renaming any of them breaks these tests.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Game.Tests
{
	/// <summary>A chapter played from its launch (new game from the title) in its level, by typed commands.</summary>
	public class LevelTests : HostTest
	{
		[Fact]
		public void TheLevelLoadsWithItsActionsThePlayerAtTheSpawnPointTheCameraOnHimTheHudAndACheckpoint()
		{
			// NewGame returns the screen after the intro is skipped and eight seconds have passed,
			// so the checks below describe the settled level.
			string screen = NewGame();
			Assert.StartsWith("== scene: Office", screen);
			// The HUD buttons must appear in this order and with this indentation, because the
			// expected text is compared character for character.
			Assert.Contains("[InGameHUDUIController]\n  <GOALS>\n  <ALMANAC>\n  <OPTIONS>", screen);
			Assert.Contains("Alex at (0, -6) Idle", screen);
			Assert.Contains("Dana at (6, 4)", screen);
			Assert.Contains("- 01_MeetTheCandidate: Started", screen);
			// GameObject.Find returns only active objects, so finding the marker at all already
			// shows that it is active.
			Assert.True(GameObject.Find("Marker: 01_MeetTheCandidate").activeSelf);
			Assert.Equal(InGameFadeOverlayUIController.FadeStates.FadedIn, InGameFadeOverlayUIController.CurrentFadeState);
			// The checkpoint keys are written as soon as the level loads, before anything is saved
			// explicitly.
			Assert.Equal("Office", PlayerPrefs.GetString("ActiveQuest-currentSceneName"));
			Assert.Equal("The Interview", PlayerPrefs.GetString("ActiveQuest-name"));

			// The camera's offset from the player is recorded before a walk. After three seconds
			// of walking it must match within 0.1 units, which shows the camera follows the
			// player.
			Vector3 offset = Camera.main.transform.position - GameObject.Find("Alex").transform.position;
			Do("click Ground", "wait 3");
			Assert.True(Vector3.Distance(offset, Camera.main.transform.position - GameObject.Find("Alex").transform.position) < 0.1f);
		}

		[Fact]
		public void ClicksWalkThePlayerTalkToTheNpcAndUseTheItemUnlessAMenuIsOpenOrInputIsOff()
		{
			NewGame();
			string screen = Do("click Ground", "wait 3");
			// The 0.5-unit tolerance allows for where the walking agent comes to rest near the
			// clicked point.
			Assert.True(Vector3.Distance(new Vector3(0, 0, -0.5f), GameObject.Find("Alex").transform.position) < 0.5f);

			screen = Do("click Dana", "wait 4");
			Assert.Contains("\"Hi, I'm Dana. The candidate is waiting in the lobby.\"", screen);
			screen = Do(TalkToDana);
			Assert.DoesNotContain("[InGameConversationUIController]", screen);

			// While the options menu is open, a click on the cabinet must neither open its popup
			// nor move the player, so the position is compared exactly.
			Vector3 at = GameObject.Find("Alex").transform.position;
			screen = Do("click OPTIONS", "click Filing Cabinet", "wait 3");
			Assert.DoesNotContain("[InGameOptionPopupUIController]", screen);
			Assert.Equal(at, GameObject.Find("Alex").transform.position);
			// OPTIONS toggles, as the path test shows, so this second click closes the menu again
			// and only the disabled input keeps the player still. EnablePlayerInput must follow,
			// or the clicks below would do nothing.
			MouseController.DisablePlayerInput();
			screen = Do("click OPTIONS", "click Filing Cabinet", "wait 3");
			Assert.Equal(at, GameObject.Find("Alex").transform.position);
			MouseController.EnablePlayerInput();

			screen = Do("click Filing Cabinet", "wait 4");
			// Read it is offered only because TalkToDana finished the first objective. Choosing it
			// closes the popup and completes objective 02.
			Assert.Contains("[InGameOptionPopupUIController]\n  \"Filing Cabinet\"\n  <Read it>\n  <Leave it>", screen);
			screen = Do("click Read it", "wait 0.5");
			Assert.DoesNotContain("[InGameOptionPopupUIController]", screen);
			Assert.Contains("- 02_ReadTheFile: Complete", screen);
		}

		[Fact]
		public void ASecondClickOnTheItemOrNpcInReachOpensItAgain()
		{
			NewGame();
			// The second click comes while the player already stands at the cabinet, so half a
			// second is enough for the popup, compared with four seconds for the first walk.
			string screen = Do("click Filing Cabinet", "wait 4", "click Leave it", "click Filing Cabinet", "wait 0.5");
			Assert.Contains("[InGameOptionPopupUIController]", screen);
			Do("click Leave it");
			Do(TalkToDana);
			Assert.Contains("\"Back again, Alex?\"", Do("click Dana", "wait 1"));
		}

		[Fact]
		public void TheFilesReadItOptionShowsOnlyOnceReadingTheFileIsTheOpenObjective()
		{
			NewGame();
			string screen = Do("click Filing Cabinet", "wait 4");
			// The first objective is still open here, so the popup offers Leave it but not Read
			// it.
			Assert.Contains("[InGameOptionPopupUIController]\n  \"Filing Cabinet\"\n  <Leave it>\n", screen);
			Assert.DoesNotContain("<Read it>", screen);
		}

		[Fact]
		public void ObjectivesUnlockAndCompleteWithTheirActionsAndNotificationsAndTheQuestCompletesIntoTheNextChapter()
		{
			NewGame();
			Assert.True(GameObject.Find("Marker: 01_MeetTheCandidate").activeSelf);
			string screen = Do(TalkToDana);
			// The completion notification arrives a few seconds after the conversation ends, so it
			// is read from a later screen. The objective states are checked on the screen that
			// TalkToDana returned.
			Assert.Contains("\"Completed: MeetTheCandidate\"", Do("wait 4"));
			Assert.Contains("- 01_MeetTheCandidate: Complete", screen);
			Assert.Contains("- 02_ReadTheFile: Started", screen);
			Assert.Null(GameObject.Find("Marker: 01_MeetTheCandidate"));
			// Completing one objective must not yet complete the quest.
			Assert.DoesNotContain("[MissionCompleteUIController]", screen);

			screen = Do("click GOALS");
			Assert.Contains("[InGameGoalsUIController]", screen);
			// Cutting the screen at the goals panel header means that names shown before the panel
			// cannot satisfy these checks.
			Assert.Contains("MeetTheCandidate", screen.Substring(screen.IndexOf("[InGameGoalsUIController]")));
			Assert.Contains("ReadTheFile", screen.Substring(screen.IndexOf("[InGameGoalsUIController]")));
			Do("click GOALS");

			screen = Do("click Filing Cabinet", "wait 4", "click Read it", "wait 0.5");
			Assert.Contains("[MissionCompleteUIController]\n  \"Completed The Interview!\"", screen);
			// Finishing the last objective completes the quest. The next chapter becomes
			// NotStarted rather than Locked.
			Assert.Equal(QuestState.Complete, QuestManager.GetQuestState("The Interview"));
			Assert.Equal(QuestState.NotStarted, QuestManager.GetQuestState("The Committee"));

			screen = Do("click NEXT CHAPTER", "wait 3");
			Assert.StartsWith("== scene: Town Hall", screen);
			Assert.Contains("quest: The Committee", screen);
			Assert.Contains("Marcus at (6, 4)", screen);
		}

		[Fact]
		public void ContinueRestoresTheQuestItsObjectivesAndTheInventoryInTheSavedScene()
		{
			NewGame();
			// The item goes straight into the inventory singleton, so the Continue below has to
			// bring it back from saved data.
			InventoryManager.m_singleton.AddToInventory("Notebook");
			Do("click Filing Cabinet", "wait 4", "click Leave it", "click OPTIONS", "click Quit to Main Menu", "click Okay", "wait 2");
			// A fresh Start follows the Restart, so everything asserted below must come through
			// saved data.
			Restart();
			string screen = Start();
			screen = Do("call TitleNavUIController.OnContinueSelected", "wait 2");
			Assert.StartsWith("== scene: Office", screen);
			Assert.Contains("quest: The Interview", screen);
			// Only Leave it was chosen, so the first objective is still Started.
			Assert.Contains("- 01_MeetTheCandidate: Started", screen);
			Assert.True(InventoryManager.m_singleton.HasItem("Notebook"));
		}

		[Fact]
		public void ThePathToTheItemShowsItsDotsWhileThePathfinderOptionIsOn()
		{
			NewGame();
			string screen = Do(TalkToDana);
			Assert.DoesNotContain("path:", screen);
			screen = Do("click OPTIONS");
			Assert.Contains("[ ] SHOW PATH", screen);
			// With the file objective open after TalkToDana, switching the option on and closing
			// the menu shows a path within three seconds. Switching it off removes the path.
			screen = Do("click SHOW PATH", "click OPTIONS", "wait 3");
			Assert.Contains("path: ", screen);
			screen = Do("click OPTIONS", "click SHOW PATH", "click OPTIONS", "wait 3");
			Assert.DoesNotContain("path:", screen);
		}

		[Fact]
		public void MusicSoundsAndVoiceOverPlayAtTheSavedVolumesAndTheMusicChangesWithTheLevel()
		{
			// The volumes are saved before launch, so the audio must read them at startup.
			PlayerPrefs.SetFloat("MusicVolume", 0.2f);
			PlayerPrefs.SetFloat("SoundVolume", 0.3f);
			PlayerPrefs.SetFloat("VoiceOverVolume", 0.5f);
			PlayerPrefs.Save();
			string screen = NewGame();
			Assert.Contains("playing: Office Music (0.2)\n", screen);
			screen = Do(TalkToDana);
			// Clips are listed in play order with their own played volumes. The sound effects are
			// not at the saved 0.3, so a change to any clip's level breaks this line.
			Assert.Contains("playing: Office Music (0.2), Objective Started (0.06), Objective Completed (0.05), Objective Started (0.06)", screen);

			screen = Do("click Filing Cabinet", "wait 4", "click Read it", "wait 0.5", "click NEXT CHAPTER", "wait 3");
			Assert.Contains("playing: Town Hall Music (0.2)\n", screen);
			screen = Do("click Marcus", "wait 3");
			// The voice-over plays at the saved 0.5 voice volume, and the reply line follows three
			// seconds later.
			Assert.Contains("Marcus Line 1 (0.5)", screen);
			Assert.Contains("\"Welcome to the committee. We saved you a seat.\"", screen);
			screen = Do("wait 3");
			Assert.Contains("\"Glad to be here.\"", screen);
		}
	}
}
