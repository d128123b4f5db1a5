/*
 * Defines HostTest, the base for tests that run the whole program through Host's Player, and the
 * title-menu tests built on it. Start creates a Player that logs into Log and waits for the title.
 * Do sends commands in order and then checks the log and the last screen, so every step of every
 * derived test also asserts that nothing errored. The title tests cover the title's guides,
 * chapter select and unlocking, save clearing, credits, the intro and epilogue, the results screen
 * and quitting.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The program as Host starts it ("Main Game", then the title), driven by the typed commands.</summary>
	public abstract class HostTest : GameTest
	{
		/// <summary>
		/// Log builds up for the whole test, and Do checks all of it, so an error logged by an
		/// earlier Do also fails every later Do.
		/// </summary>
		protected readonly StringWriter Log = new StringWriter();
		/// <summary>
		/// Game stays null until Start runs, so Do cannot be called before Start.
		/// </summary>
		protected Player Game;

		/// <summary>Dana's conversation by its shortest way ("I'm ready."), at whose end the first objective is done.</summary>
		protected static readonly string[] TalkToDana = { "click Dana", "wait 4", "click NEXT", "wait 0.1", "click NEXT", "click I'm ready.", "wait 0.1",
			"click NEXT", "wait 0.1", "click NEXT", "click NEXT", "wait 0.1", "click NEXT", "wait 0.1" };

		protected string Start()
		{
			Game = new Player(Log);
			return Do("wait 1.5");
		}

		/// <summary>A new game from the title, the intro slides skipped, into the first chapter's level (the Office).</summary>
		protected string NewGame()
		{
			Start();
			// A short wait between the two SKIP clicks lets the second intro slide appear before
			// it is skipped.
			return Do("call TitleNavUIController.OnNewGameClicked", "click SKIP", "wait 0.2", "click SKIP", "wait 8");
		}

		/// <summary>Runs the commands in order and returns the screen after the last one; nothing may have failed.</summary>
		protected string Do(params string[] commands)
		{
			string screen = null;
			foreach (string command in commands)
			{
				screen = Game.Execute(command);
				// The game's own debug line when a cutscene conversation sits on an object without a Character (Conversation.Start).
				Log.GetStringBuilder().Replace("[Error] FUU" + System.Environment.NewLine, "");
			}
			// The checks run once, after all commands. Only the last screen is searched for
			// "nothing to click", the text shown when a click finds no target.
			Assert.DoesNotContain("[Exception]", Log.ToString());
			Assert.DoesNotContain("[Error]", Log.ToString());
			Assert.DoesNotContain("nothing to click", screen);
			return screen;
		}
	}

	public class TitleMenuTests : HostTest
	{
		[Fact]
		public void TheGameStartsOnTheTitleWithItsMusicTheGuideButtonsAndTheBuildVersion()
		{
			string screen = Start();
			Assert.StartsWith("== scene: Main Menu", screen);
			Assert.Contains("playing: Title Music", screen);
			Assert.Contains("<GUIDE BY CHAPTER>", screen);
			Assert.Contains("<GUIDE BY BIAS>", screen);
			Assert.Contains("\"Build Version: 1.0.0 (facilitator guide)\"", screen);
			// The title has no NEW GAME button, so tests start a game by calling OnNewGameClicked
			// directly.
			Assert.DoesNotContain("<NEW GAME>", screen);
			Assert.Equal(InGameFadeOverlayUIController.FadeStates.FadedIn, InGameFadeOverlayUIController.CurrentFadeState);
		}

		[Fact]
		public void TheGuideByChapterPagesItsBiasEventsLaunchesTheOneChosenAndReopensOnThatChapter()
		{
			Start();
			// The chapter's bias events are paged: REFERENCE CHECK is on the first page, and THE
			// DECISION appears after NEXT, which takes FIRST IMPRESSIONS off the page.
			string screen = Do("click GUIDE BY CHAPTER", "click THE INTERVIEW");
			Assert.Contains("<REFERENCE CHECK>", screen);
			Assert.DoesNotContain("<THE DECISION>", screen);
			screen = Do("click NEXT");
			Assert.Contains("<THE DECISION>", screen);
			Assert.DoesNotContain("<FIRST IMPRESSIONS>", screen);

			screen = Do("click THE DECISION", "wait 1.5");
			Assert.StartsWith("== scene: Office", screen);
			Assert.Contains("quest: The Interview", screen);
			// Starting an event sets up its state: a Badge in the inventory and the event's
			// briefing active, with the intro chain not yet run.
			Assert.True(InventoryManager.m_singleton.HasItem("Badge"));
			Assert.True(GameObject.Find("Briefing: The Decision").activeSelf);
			Assert.False(GameObject.Find("Bias Event Intro 1").GetComponent<GameActionChainActions>().HasExecuted());

			// Going to the main menu reopens the guide on the chapter instead of the top-level
			// buttons, and clears the active quest.
			screen = Do("call QuestManager.GoToMainMenu", "wait 1.5");
			Assert.Contains("\"THE INTERVIEW\"", screen);
			Assert.Contains("<FIRST IMPRESSIONS>", screen);
			Assert.DoesNotContain("<GUIDE BY CHAPTER>", screen);
			Assert.Null(QuestManager.GetActiveQuest());
		}

		[Fact]
		public void TheGuideByBiasListsTheBiasTypesAndTheEventsOfOneAndReopensOnThatBias()
		{
			Start();
			string screen = Do("click GUIDE BY BIAS");
			Assert.Contains("<Anchoring>", screen);
			Assert.Contains("<Confirmation Bias>", screen);
			screen = Do("click Tokenism");
			Assert.Contains("<THE PANEL>", screen);
			Assert.Contains("<THE TOKEN SEAT>", screen);
			Assert.DoesNotContain("<THE RESUME>", screen);

			screen = Do("click THE TOKEN SEAT", "wait 1.5");
			Assert.StartsWith("== scene: Town Hall", screen);
			Assert.Contains("quest: The Committee", screen);
			Assert.True(GameObject.Find("Briefing: The Token Seat").activeSelf);
			// An event in chapter 2 starts that chapter's quest directly, without playing chapter
			// 1.
			Assert.Equal(QuestState.Started, QuestManager.GetQuestState("The Committee"));

			screen = Do("call QuestManager.GoToMainMenu", "wait 1.5");
			Assert.Contains("\"Tokenism\"", screen);
			Assert.Contains("<THE TOKEN SEAT>", screen);
			// Two BACK clicks lead from the bias's event list back to the top-level title.
			screen = Do("click BACK", "click BACK");
			Assert.Contains("<GUIDE BY BIAS>", screen);
		}

		[Fact]
		public void ClearingSaveDataAsksFirstAndCreditsCanBeSkipped()
		{
			Start();
			// State is set directly so that clearing has something to remove.
			QuestManager.SetQuestState("The Committee", QuestState.NotStarted);
			StateManager.SetSpokenToState("Farmer;Convo1");

			string screen = Do("click CLEAR SAVE DATA");
			Assert.Contains("\"Clear Save Data?\"", screen);
			screen = Do("click Cancel");
			Assert.DoesNotContain("Clear Save Data?", screen);
			Assert.Equal(QuestState.NotStarted, QuestManager.GetQuestState("The Committee"));
			Assert.True(StateManager.GetSpokenToState("Farmer;Convo1"));

			Do("click CLEAR SAVE DATA", "click Okay");
			// Clearing returns later chapters to Locked, not NotStarted.
			Assert.Equal(QuestState.Locked, QuestManager.GetQuestState("The Committee"));
			Assert.False(StateManager.GetSpokenToState("Farmer;Convo1"));

			screen = Do("click CREDITS", "wait 2.5");
			Assert.Contains("[CreditsUIController]", screen);
			Assert.Contains("playing: Credits Music", screen);
			Assert.DoesNotContain("Build Version", screen);
			// Space skips the credits and returns to the title, bringing back its music and build
			// version.
			screen = Do("key Space");
			Assert.DoesNotContain("[CreditsUIController]", screen);
			Assert.Contains("playing: Title Music", screen);
			Assert.Contains("Build Version", screen);
		}

		[Fact]
		public void NewGamePlaysTheIntroSlidesIntoTheFirstChapterAndContinueResumesIt()
		{
			Start();
			// The first slide shows 1.6 seconds after the call. SKIP moves on to the next slide,
			// and the last one runs into the level on its own.
			string screen = Do("call TitleNavUIController.OnNewGameClicked", "wait 1.6");
			Assert.Contains("\"Click the ground to walk; click a person to talk.\"", screen);
			screen = Do("click SKIP");
			Assert.Contains("\"Spot the biases in what people say, and name them.\"", screen);
			screen = Do("wait 6");
			Assert.StartsWith("== scene: Office", screen);
			Assert.Contains("quest: The Interview", screen);

			screen = Do("call QuestManager.QuitToMainMenu", "wait 1.5");
			Assert.StartsWith("== scene: Main Menu", screen);
			screen = Do("call TitleNavUIController.OnContinueSelected", "wait 1.5");
			Assert.StartsWith("== scene: Office", screen);
			Assert.Contains("quest: The Interview", screen);
		}

		[Fact]
		public void TheChapterSelectReplaysAnUnlockedChapterAndALockedOneCannotBePlayed()
		{
			Start();
			// ShowController opens a controller by its type name.
			string screen = Do("call TitleNavUIController.ShowController TitleChapterSelectUIController");
			Assert.Contains("\"Chapter 1\"\n  \"The Interview\"\n  <PLAY>\n", screen);
			Assert.Contains("\"Chapter 2\"\n  \"Locked\"\n  <PLAY> (disabled)", screen);

			// PLAY#2 targets the second PLAY button. It is disabled, so it opens no replay prompt.
			screen = Do("click PLAY#2");
			Assert.DoesNotContain("Replay Chapter?", screen);
			// Cancelling the replay prompt for chapter 1 leaves chapter 2 locked.
			screen = Do("click PLAY", "click Cancel");
			Assert.Contains("<PLAY> (disabled)", screen);
			screen = Do("click PLAY#2");
			Assert.DoesNotContain("Replay Chapter?", screen);

			screen = Do("click PLAY");
			Assert.Contains("\"Replay Chapter?\"", screen);
			screen = Do("click Okay", "wait 1.5");
			Assert.StartsWith("== scene: Office", screen);
			Assert.Contains("quest: The Interview", screen);
		}

		[Fact]
		public void AnUnlockChapterActionUnlocksTheChapterOfAQuestPrefabNamedOtherThanItsQuest()
		{
			Start();
			GameActionUnlockChapter unlock = Spawn<GameActionUnlockChapter>("Unlock Chapter 2");
			unlock.m_questPrefab = Content.QuestPrefabs[1];
			// The prefab's name differs from its quest's name, yet the chapter unlocks, so the
			// unlock cannot depend on the prefab name.
			unlock.m_questPrefab.name = "Chapter 2 Quest";
			unlock.Execute();
			string screen = Do("call TitleNavUIController.ShowController TitleChapterSelectUIController");
			Assert.Contains("\"Chapter 2\"\n  \"The Committee\"\n  <PLAY>\n", screen);
		}

		[Fact]
		public void TheBuildVersionsDevButtonUnlocksEveryChapterOnTheSixthClick()
		{
			Start();
			// Five clicks on Dev change nothing, and the sixth unlocks every chapter.
			Do("click Dev", "click Dev", "click Dev", "click Dev", "click Dev");
			Assert.Equal(QuestState.Locked, QuestManager.GetQuestState("The Committee"));
			string screen = Do("click Dev", "call TitleNavUIController.ShowController TitleChapterSelectUIController");
			Assert.Contains("\"Chapter 2\"\n  \"The Committee\"\n  <PLAY>\n", screen);
		}

		[Fact]
		public void AfterTheLastChapterTheTitleShowsTheEpilogueThenTheCredits()
		{
			// Chapter state is kept in PlayerPrefs under the quest name followed by "State", as
			// the QuestState's int value. This seeds a save where chapter 2, the last chapter, is
			// open.
			PlayerPrefs.SetInt("The InterviewState", (int)QuestState.Complete);
			PlayerPrefs.SetInt("The CommitteeState", (int)QuestState.NotStarted);
			PlayerPrefs.Save();
			Start();
			string screen = Do("call TitleNavUIController.ShowController TitleChapterSelectUIController", "click PLAY#2", "click Okay", "wait 3",
				"click Notice Board", "wait 4", "click Read it", "wait 0.5");
			Assert.Contains("[MissionCompleteUIController]\n  \"Completed The Committee!\"", screen);
			// After the last chapter there is no MAIN MENU button; CONTINUE leads to the epilogue
			// instead.
			Assert.DoesNotContain("<MAIN MENU>", screen);

			screen = Do("click CONTINUE", "wait 2");
			Assert.StartsWith("== scene: Main Menu", screen);
			Assert.Contains("[OutroUIController]\n  \"Every choice you made was shaped by what you expected to see.\"", screen);
			// The epilogue's second line shows after eight seconds, and within twenty more seconds
			// it hands over to the credits.
			screen = Do("wait 8");
			Assert.Contains("\"Noticing a bias is the first step to undoing it.\"", screen);
			screen = Do("wait 20");
			Assert.DoesNotContain("[OutroUIController]", screen);
			Assert.Contains("[CreditsUIController]", screen);
			Assert.Contains("playing: Credits Music", screen);
		}

		/// <summary>A chapter with a bias example for each of the results' six rows, the last four found in an earlier play,
		/// and an optional secret objective for each of its four achievement rows, sorted before the others.</summary>
		[Fact]
		public void TheResultsFillEveryRowOfAChapterWithAsManyBiasExamplesAndSecretObjectivesAsRows()
		{
			Start();
			Quest chapter = Content.QuestPrefabs[0].GetComponent<Quest>();
			// Four bias examples and four optional secret objectives are added to chapter 1's
			// prefab before the new game starts.
			for (int i = 1; i <= 4; i++)
			{
				BiasExample example = EngineHost.Prefab("Example " + i, go => go.AddComponent<BiasExample>()).GetComponent<BiasExample>();
				example.BiasEncounter = example.BiasHint = "Example " + i;
				// Each added example takes the bias of the chapter's first example.
				example.m_bias = chapter.m_biasExamples[0].m_bias;
				chapter.m_biasExamples.Add(example);
				QuestObjective secret = Build.Add<QuestObjective>(chapter.transform, "00_Secret" + i);
				secret.questName = secret.hint = "Secret " + i;
				secret.visability = QuestVis.Secret;
				secret.optional = true;
				chapter.objectives.Add(secret);
			}
			// This records all four added examples as found in an earlier play, under that bias's
			// key.
			PlayerPrefs.SetString("ANCHORING", "Example 1:Example 2:Example 3:Example 4");
			Do("call TitleNavUIController.OnNewGameClicked", "click SKIP", "wait 0.2", "click SKIP", "wait 8");
			Do(TalkToDana);
			string screen = Do("click Filing Cabinet", "wait 4", "click Read it", "wait 0.5");
			Assert.Contains("[MissionCompleteUIController]\n  \"Completed The Interview!\"", screen);
			// The row after the chapter's own Tokenism example begins with Secret 1. The list ends
			// with Secret 4's name and hint just before MAIN MENU.
			Assert.Contains("\"Tokenism\"\n  \"The panel wanted the only woman engineer for the brochure photo.\"\n  \"Secret 1\"", screen);
			Assert.Contains("\"Secret 4\"\n  \"Secret 4\"\n  <MAIN MENU>", screen);
		}

		[Fact]
		public void QuitEndsTheProgram()
		{
			Start();
			// The Player's Quit flag is false until QUIT is clicked on the title.
			Assert.False(Game.Quit);
			Do("click QUIT");
			Assert.True(Game.Quit);
		}
	}
}
