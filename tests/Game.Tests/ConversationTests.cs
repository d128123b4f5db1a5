/*
 * Plays the sample conversations end to end through the test host: clicks on characters and on the
 * conversation window's buttons, waits in game time, and checks the text screen the host prints.
 * It also checks the scene, PlayerPrefs, the inventory and the log. Most tests start from NewGame
 * or Start and reach a conversation through the guide or the level, so each step follows the lines
 * and branches of the sample content. A few tests first change loaded data (a line's speaker, an
 * extra choice node, a chain of bubbles) to build their case. Frame is added after an action node,
 * before the next line is read.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The sample NPCs' conversations (Resources/TheConversations), the boss battle, the critical-bias quiz, a
	/// facilitator scenario's end, the lobby cutscene and the bias encounters, played through Host's scenes.</summary>
	public class ConversationTests : HostTest
	{
		// An action node moves on in the conversation window's next OnGUI, so a line after one shows a frame later.
		const string Frame = "wait 0.1";

		/// <summary>Commands through the lobby's cutscene. The game logs "FUU" (Conversation.Start) for a conversation on an
		/// object without a Character, which every cutscene conversation is (GameActionScriptedEvent attaches it to itself):
		/// that one line is allowed here.</summary>
		string DoThroughCutscene(params string[] commands)
		{
			// Only the last command's output is kept and returned; an empty command list returns
			// null.
			string screen = null;
			foreach (string command in commands)
			{
				screen = Game.Execute(command);
				// Each FUU error line is cut from the log right after its command, so only that
				// line is excused. Any other error or exception still fails the checks below.
				Log.GetStringBuilder().Replace("[Error] FUU" + System.Environment.NewLine, "");
				Assert.DoesNotContain("nothing to click", screen);
			}
			Assert.DoesNotContain("[Exception]", Log.ToString());
			Assert.DoesNotContain("[Error]", Log.ToString());
			return screen;
		}

		/// <summary>
		/// The chat panel under the conversation UI's instance, looked up by path on each use.
		/// </summary>
		static Transform ChatWindow { get { return InGameConversationUIController.Instance.transform.Find("Container/Chat Window"); } }

		/// <summary>
		/// The component's ground position as (x, z), with at most one decimal: x 6.0 and z 4.04
		/// read (6, 4). This is the form the screen prints for bubbles.
		/// </summary>
		static string At(Component c) { return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#})", c.transform.position.x, c.transform.position.z); }

		/// <summary>
		/// Counts the inventory item objects present in the scene as the HUD's entries.
		/// </summary>
		static int InventoryHud { get { return Object.FindObjectsOfType<InventoryItem>().Length; } }

		[Fact]
		public void DanaTalksThroughHerNodesEndsTheConversationAndTalkingAgainStartsAtTheContinueNode()
		{
			NewGame();
			string ended = null;
			// Records the name that the conversation-ended message carries.
			Messenger<string>.AddListener("ConversationEndedCallback", name => ended = name);
			Character dana = GameObject.Find("Dana").GetComponent<Character>();

			string screen = Do("click Dana", "wait 4");
			Assert.Contains("[InGameConversationUIController]\n  \"Hi, I'm Dana. The candidate is waiting in the lobby.\"\n  <NEXT>", screen);
			// The portrait shown is the speaker's, matched by sprite name.
			Assert.Equal("Dana", ChatWindow.Find("Portrait").GetComponent<Image>().sprite.name);
			Assert.Contains("Dana at (6, 4) Custom", screen);
			screen = Do("click NEXT", Frame);
			Assert.Contains("\"What do you need before you meet her?\"", screen);
			Assert.True(dana.IsPlayingCustomAnimation(ActionAnimation.HandsOnHips));
			screen = Do("click NEXT");
			Assert.Contains("  <Tell me about her.>\n  <Can I take some notes?>\n  <What went wrong with the offer?>\n  <I'm ready.>\n", screen);
			Assert.DoesNotContain("<NEXT>", screen);

			// A bias example found (with its alert over the player), then a bias not encountered yet takes the false branch.
			screen = Do("click Tell me about her.", "click NEXT", Frame);
			Assert.Contains("\"And the panel wants her for the brochure photo: she'd be our only woman engineer.\"", screen);
			Assert.True(BiasManager.m_singleton.CheckIfEncounteredBias("ANCHORING"));
			Assert.Equal(Quest.playerCharacter.transform, Object.FindObjectOfType<CharacterAlertObject>().transform.parent);
			Do("click NEXT", Frame, "click NEXT");
			// Back at the choice, the option already taken has a label colour other than white,
			// while the untaken one stays white.
			Assert.NotEqual(Color.white, ChatWindow.Find("Choice 1/Label").GetComponent<TMPro.TextMeshProUGUI>().color);
			Assert.Equal(Color.white, ChatWindow.Find("Choice 2/Label").GetComponent<TMPro.TextMeshProUGUI>().color);

			// The item node waits for NEXT, then gives the notebook; the HUD shows it.
			screen = Do("click Can I take some notes?", "click NEXT", "click NEXT");
			Assert.Contains("\"Received: The Notebook\"", screen);
			Assert.Equal(1, InventoryHud);

			// Asking for notes again while holding the notebook takes the other branch.
			screen = Do("click NEXT", "click Can I take some notes?", Frame);
			Assert.Contains("\"You already have my notebook.\"", screen);

			// A quest node starts the objective, a status node sees it started and the data node asks its question.
			screen = Do("click NEXT", "click NEXT", "click I'm ready.", Frame);
			Assert.Contains("\"Whose reference will you call first?\"", screen);
			Assert.Contains("02_CheckTheReferences: Started", screen);
			screen = Do("click NEXT", Frame);
			Assert.True(Quest.playerCharacter.IsPlayingCustomAnimation(ActionAnimation.Cellphone));
			screen = Do("click NEXT", "click NEXT", Frame);
			Assert.Contains("\"Thanks. Good luck in there.\"", screen);
			// By the closing line the notebook has been taken back and the HUD is empty.
			Assert.False(InventoryManager.m_singleton.HasItem("Notebook"));
			Assert.Equal(0, InventoryHud);

			// The last NEXT ends DanaIntro. The checks cover the window, the objective, Dana's
			// state and the mouse counter, which must be back at 0.
			screen = Do("click NEXT", Frame);
			Assert.Equal("DanaIntro", ended);
			Assert.DoesNotContain("[InGameConversationUIController]", screen);
			Assert.Contains("02_CheckTheReferences: Complete", screen);
			Assert.Contains("Dana at (6, 4) Idle", screen);
			Assert.Equal(0, MouseController.DisableMouse);
			// The notifications come one after the other, none lost to the next.
			Assert.Contains("\"Given: The Notebook\"", Do("wait 4"));
			Assert.Contains("\"Completed: Check the references\"", Do("wait 4"));

			// Walking away and talking again starts at the continue node, whose line differs from
			// the opening one.
			screen = Do("click Ground", "wait 2", "click Dana", "wait 4");
			Assert.Contains("\"Back again, Alex?\"", screen);
		}

		[Fact]
		public void ARemoveItemNodeTakesItsFalseBranchWhenThePlayerLacksTheItem()
		{
			NewGame();
			string screen = Do("click Dana", "wait 4", "click NEXT", Frame, "click NEXT", "click I'm ready.", Frame, "click NEXT", Frame, "click NEXT", "click NEXT");
			Assert.Contains("\"You never took it? Never mind. Good luck in there.\"", screen);
			Assert.DoesNotContain("Given:", screen);
		}

		/// <summary>"The Budget" (a facilitator scenario in the Town Hall) gives the badge; Marcus adds the notebook and asks for the badge.</summary>
		string MarcusAsksForTheBadge()
		{
			Start();
			// Opens the The Budget scenario from the guide's The Committee chapter, talks to
			// Marcus and steps through to the item prompt, whose screen is returned.
			Do("click GUIDE BY CHAPTER", "click THE COMMITTEE", "click THE BUDGET", "wait 1.5", "click Marcus", "wait 4", "click NEXT", "click NEXT");
			return Do(Frame, "click NEXT", Frame);
		}

		[Fact]
		public void ABossTakesTheRightItemDownTheRightBranchAndAWrongOneCostsATry()
		{
			string screen = MarcusAsksForTheBadge();
			Assert.Contains("[InGameConversationUIController]\n  <The Badge>\n  <The Notebook>\n", screen);
			// A wrong item is refused and the player keeps it; after NEXT the prompt comes back.
			screen = Do("click The Notebook", Frame);
			Assert.Contains("\"That's not your badge. Try again.\"", screen);
			Assert.True(InventoryManager.m_singleton.HasItem("Notebook"));

			// The right item is taken from the inventory. After the last line the Main Menu loads
			// and TOKENISM counts as encountered.
			screen = Do("click NEXT", "click The Badge", Frame);
			Assert.Contains("\"That's the one. Take the window seat: it looks good in the photos.\"", screen);
			Assert.False(InventoryManager.m_singleton.HasItem("Badge"));
			screen = Do("click NEXT", "wait 1.5");
			Assert.StartsWith("== scene: Main Menu", screen);
			Assert.DoesNotContain("[InGameConversationUIController]", screen);
			Assert.True(BiasManager.m_singleton.CheckIfEncounteredBias("TOKENISM"));
		}

		/// <summary>Marcus's conversation saved (Conversation.GetSaveData) and loaded into another keeps its name and each node's
		/// type and data: the boss node's note, the bias event nodes' event.</summary>
		[Fact]
		public void AConversationSavedAndLoadedAgainKeepsItsNameAndItsNodes()
		{
			Start();
			Do("click GUIDE BY CHAPTER", "click THE COMMITTEE", "click THE BUDGET", "wait 1.5");
			Conversation marcus = GameObject.Find("Marcus").GetComponent<Conversation>();
			ConversationNode boss = marcus.mConversationTree.Values.First(n => n is BossNode);
			// A note is set on the boss node first, so the copy shows whether the note travels
			// with the save data.
			boss.Note = "Only the badge wins.";
			Conversation copy = Spawn<Conversation>("Copy");
			// A new Conversation on another object is filled from Marcus's save data, and its
			// nodes are then matched by ID.
			copy.LoadSaveData(marcus.GetSaveData());
			Assert.Equal("MarcusIntro", copy.mName);
			foreach (ConversationNode node in marcus.mConversationTree.Values)
				Assert.Equal(node.GetType(), copy.mConversationTree[node.ID].GetType());
			Assert.Equal(boss.Note, copy.mConversationTree[boss.ID].Note);
			// The bias event nodes must come back in the same order, with their names and event
			// types.
			Assert.Equal(new[] { "Bias Event Intro 9 Start", "Bias Event Intro 8 Start", "Bias Event Intro 8 End", "Bias Event Intro 9 End" },
				copy.mConversationTree.Values.OfType<BiasEventNode>().Select(n => n.BiasEventName + " " + n.EventType));
		}

		[Fact]
		public void PastTheAllowedFailsTheBossConversationFailsIntoGameOver()
		{
			MarcusAsksForTheBadge();
			// Two wrong items in a row fail the conversation, and the failure line leads to the
			// GameOver scene.
			string screen = Do("click The Notebook", Frame, "click NEXT", "click The Notebook", Frame);
			Assert.Contains("\"You can't prove you belong here. Please leave.\"", screen);
			screen = Do("click NEXT", "wait 1.5");
			Assert.StartsWith("== scene: GameOver", screen);
			Assert.Contains("\"GAME OVER\"", screen);
			// By then the failed flag reads false again.
			Assert.False(Conversation.FailedConversation());
		}

		[Fact]
		public void TheQuizRecordsARightAnswerThatTheStatusNodeAndTheLobbyRead()
		{
			NewGame();
			// Here the player has not asked about her, so the quiz shows Tokenism disabled, and
			// SELECT stays disabled until a bias is ticked.
			string screen = Do("click Dana", "wait 4", "click NEXT", Frame, "click NEXT", "click What went wrong with the offer?", Frame);
			Assert.Contains("[InGameBiasIncidentUIController]\n  \"Dana turned down a fair salary offer", screen);
			Assert.Contains("  [ ] Anchoring\n  [ ] Confirmation Bias\n  [ ] Tokenism (disabled)\n  <SELECT> (disabled)\n", screen);

			screen = Do("click Anchoring");
			Assert.Contains("\"Relying too heavily on the first piece of information offered when making decisions.\"", screen);
			// SELECT closes the quiz and shows both the quiz's feedback and the conversation's
			// next line. The answer is stored under the quiz's PlayerPrefs key.
			screen = Do("click SELECT");
			Assert.DoesNotContain("[InGameBiasIncidentUIController]", screen);
			Assert.Contains("\"Correct: the first number anchored every offer.\"", screen);
			Assert.Contains("\"Right: her first number anchored us.\"", screen);
			Assert.Equal("correct", PlayerPrefs.GetString("Salary Quiz"));
			screen = Do("click NEXT", Frame);
			Assert.Contains("\"Then let's make her a fair offer.\"", screen);

			// The offer letter is absent before the lobby cutscene and present after it.
			Assert.Null(GameObject.Find("Offer Letter"));
			DoThroughCutscene("click NEXT", "click Lobby", "wait 6");
			Assert.NotNull(GameObject.Find("Offer Letter"));
		}

		[Fact]
		public void AWrongOrClosedQuizTakesItsOwnBranchAndAnAlternativeCountsAsRight()
		{
			NewGame();
			// Asking about her first enables Tokenism in the quiz, as the next screen shows.
			Do("click Dana", "wait 4", "click NEXT", Frame, "click NEXT", "click Tell me about her.", "click NEXT", Frame, "click NEXT", Frame, "click NEXT");
			string screen = Do("click What went wrong with the offer?", Frame);
			Assert.Contains("  [ ] Tokenism\n", screen);
			// Tokenism is wrong: its branch runs and incorrect is stored.
			screen = Do("click Tokenism", "click SELECT");
			Assert.Contains("\"Not quite: look at where the first number came from.\"", screen);
			Assert.Contains("\"I'm not sure that's it.\"", screen);
			Assert.Equal("incorrect", PlayerPrefs.GetString("Salary Quiz"));
			screen = Do("click NEXT", Frame);
			Assert.Contains("\"Let's think it over.\"", screen);

			// Closing the quiz with X takes the skipped branch and stores skipped.
			screen = Do("click NEXT", Frame, "click NEXT", "click What went wrong with the offer?", Frame, "click X");
			Assert.Contains("\"Let's leave it for now.\"", screen);
			Assert.Equal("skipped", PlayerPrefs.GetString("Salary Quiz"));

			// Confirmation Bias is accepted as right: it takes the correct branch and stores
			// correct, and its own feedback follows 4 seconds later.
			screen = Do("click NEXT", Frame, "click NEXT", Frame, "click NEXT", "click What went wrong with the offer?", Frame, "click Confirmation Bias", "click SELECT");
			Assert.Contains("\"Right: her first number anchored us.\"", screen);
			Assert.Equal("correct", PlayerPrefs.GetString("Salary Quiz"));
			Assert.Contains("\"Close: Dana looked for what confirmed the number, but the number came first.\"", Do("wait 4"));
		}

		/// <summary>Each scenario's start node in its chapter NPC's conversation opens with the event's name; its end node fades
		/// out to the guide, which reopens on that chapter every time, the music at the volume the conversation lowered.
		/// "The Budget" opens on Marcus's agenda and reaches its end node once its boss battle (above) is won.</summary>
		[Fact]
		public void EachScenarioLaunchedFromTheGuidePlaysItsOwnLinesAndItsEndReopensTheGuideWithTheMusicItLowered()
		{
			Start();
			string screen = Do("click GUIDE BY CHAPTER", "click THE INTERVIEW");
			// Each row gives a chapter index in e[0] and a scenario name in e[1], and the guide is
			// steered by the last screen. BACK and the chapter's button are clicked when that
			// chapter's title isn't shown, and NEXT when the scenario's button isn't.
			foreach (string[] e in Host.Content.BiasEvents)
			{
				Host.Content.Chapter chapter = Host.Content.Chapters[int.Parse(e[0])];
				if (!screen.Contains("\"" + chapter.questName.ToUpper() + "\"")) screen = Do("click BACK", "click " + chapter.questName.ToUpper());
				if (!screen.Contains("<" + e[1].ToUpper() + ">")) Do("click NEXT");
				screen = Do("click " + e[1].ToUpper(), "wait 1.5", "click " + chapter.npc, "wait 4");
				// For The Budget the badge is handed over to reach the end node. Every other
				// scenario must open with its name followed by a colon.
				if (e[1] == "The Budget") screen = Do("click NEXT", "click NEXT", Frame, "click NEXT", Frame, "click The Badge", Frame);
				else Assert.Contains("[InGameConversationUIController]\n  \"" + e[1] + ": ", screen, System.StringComparison.OrdinalIgnoreCase);
				Assert.Contains(" Music (0.2)", screen);
				screen = Do("click NEXT", Frame);
				Assert.Contains("[fade: FadingOut]", screen);
				screen = Do("wait 1.5");
				Assert.StartsWith("== scene: Main Menu", screen);
				Assert.Contains("playing: Title Music (0.4)", screen);
				Assert.Contains("[FacilitatorGuideChapterSelectUIController]\n  \"" + chapter.questName.ToUpper() + "\"", screen);
				// The scenario's bias event name is an empty string again once the guide is back.
				Assert.Equal("", QuestManager.GetBiasEventName());
			}
		}

		[Fact]
		public void TheLobbyCutsceneShowsBubblesOverTheSpeakersBehindTheLetterboxWithInputBlocked()
		{
			NewGame();
			Character dana = GameObject.Find("Dana").GetComponent<Character>();
			// Dana's bubble is placed at her ground position, in the form At gives it.
			string screen = DoThroughCutscene("click Lobby", "wait 2.5");
			Assert.Contains("[cutscene bars]", screen);
			Assert.Contains("bubble at " + At(dana) + ": \"She's here, right on time.\"", screen);
			// During the cutscene, a click on the ground must leave the player within 0.1 units of
			// where he stood.
			Vector3 standing = Quest.playerCharacter.transform.position;
			DoThroughCutscene("click Ground", "wait 0.5");
			Assert.True(Vector3.Distance(standing, Quest.playerCharacter.transform.position) < 0.1f);

			// Two seconds later the player's line has replaced Dana's.
			screen = DoThroughCutscene("wait 2");
			Assert.Contains("bubble at " + At(Quest.playerCharacter) + ": \"Then let's not keep her waiting.\"", screen);
			Assert.DoesNotContain("She's here", screen);

			// After the cutscene the bars, the bubbles and the mouse block are gone, and a click
			// moves the player more than a unit.
			screen = DoThroughCutscene("wait 3");
			Assert.DoesNotContain("[cutscene bars]", screen);
			Assert.DoesNotContain("bubble", screen);
			Assert.Equal(0, MouseController.DisableMouse);
			DoThroughCutscene("click Ground", "wait 0.5");
			Assert.True(Vector3.Distance(standing, Quest.playerCharacter.transform.position) > 1f);
		}

		/// <summary>A cutscene line whose speaker is no character (the editor's default speaker) shows no bubble, with an error;
		/// the cutscene goes on to the next line and ends.</summary>
		[Fact]
		public void ACutsceneLineWhoseSpeakerIsNoCharacterShowsNoBubbleAndTheCutsceneGoesOn()
		{
			NewGame();
			// The lobby cutscene's loaded data is edited before it plays, so its first line's
			// speaker becomes NOT JAMAL. The changed node is written back into the list, which a
			// value-type element needs.
			var tree = ((ConversationSaveData)ConversationSystem.mConversations["LobbyCutscene"])._data.ConversationTree;
			XMLDataNode line = tree[0];
			line.Speaker = "NOT JAMAL";
			tree[0] = line;
			// The commands go straight to Game.Execute, and the log is read at the end: the one
			// expected error must be there and no exception.
			string screen = Game.Execute("click Lobby") + Game.Execute("wait 2.5");
			Assert.Contains("[cutscene bars]", screen);
			Assert.DoesNotContain("bubble", screen);
			Assert.Contains("\"Then let's not keep her waiting.\"", Game.Execute("wait 3"));
			Assert.DoesNotContain("[cutscene bars]", Game.Execute("wait 3"));
			Assert.Equal(0, MouseController.DisableMouse);
			Assert.DoesNotContain("[Exception]", Log.ToString());
			Assert.Contains("[Error] GameActionDisplayCutsceneBubble - Execute: Unable to find character NOT JAMAL", Log.ToString());
		}

		/// <summary>A scripted event whose chain holds three cutscene bubbles for the lobby's two lines shows both lines; the third
		/// bubble has no line and shows nothing (an error), and the event ends.</summary>
		[Fact]
		public void AScriptedEventWithMoreBubblesThanLinesShowsItsLinesAndEnds()
		{
			NewGame();
			GameActionScriptedEvent lobby = GameObject.Find("The Candidate Arrives").GetComponent<GameActionScriptedEvent>();
			GameActionScriptedEvent scripted = Spawn<GameActionScriptedEvent>("Three Bubbles");
			// The new event plays the lobby's conversation through a chain of three copies of the
			// lobby's bubble prefab. Each copy shows its text for 1 second and has blocking set.
			scripted.m_conversationResource = lobby.m_conversationResource;
			scripted.eventActions = Spawn<GameActionChainActions>("Bubbles");
			for (int i = 0; i < 3; i++)
			{
				GameActionDisplayCutsceneBubble bubble = Object.Instantiate(lobby.eventActions.toExecute.OfType<GameActionPlayScriptedEventConvo>().First().m_speechBubblePrefab);
				bubble.textDisplayDuration = 1;
				bubble.blocking = true;
				scripted.eventActions.toExecute.Add(bubble);
			}
			// One frame passes after the objects are spawned and before the event runs.
			Do(Frame);
			scripted.Execute();
			// The two lines come 1 second apart. 1.5 seconds later the third bubble has shown
			// nothing, the event has finished and the mouse is free, and the speaker error is in
			// the log.
			Assert.Contains(": \"She's here, right on time.\"", Do("wait 0.5"));
			Assert.Contains(": \"Then let's not keep her waiting.\"", Do("wait 1"));
			string screen = Game.Execute("wait 1.5");
			Assert.DoesNotContain("bubble", screen);
			Assert.True(scripted.IsFinished());
			Assert.Equal(0, MouseController.DisableMouse);
			Assert.DoesNotContain("[Exception]", Log.ToString());
			Assert.Contains(": Unable to set the character that is speaking.", Log.ToString());
		}

		/// <summary>A choice that leads straight to a choice of fewer options shows only that choice's buttons.</summary>
		[Fact]
		public void AChoiceAfterAChoiceOfMoreOptionsShowsOnlyItsOwnOptions()
		{
			NewGame();
			Conversation dana = GameObject.Find("Dana").GetComponent<Conversation>();
			// Node 200 offers two answers leading to nodes 4 and 14, with node 3 as its parent. It
			// replaces node 3's first child, so the first option of that choice now leads to node
			// 200.
			ChoiceNode more = ScriptableObject.CreateInstance<ChoiceNode>();
			more.ID = 200;
			more.Children = new System.Collections.Generic.List<int> { 4, 14 };
			more.Parents = new System.Collections.Generic.List<int> { 3 };
			more.m_choices = new System.Collections.Generic.List<string> { "Her first offer.", "Her references." };
			dana.mConversationTree.Add(more.ID, more);
			dana.mConversationTree[3].Children[0] = more.ID;
			string screen = Do("click Dana", "wait 4", "click NEXT", Frame, "click NEXT", "click Tell me about her.");
			// Only node 200's two options are shown, with none left over from the four-option
			// choice before it.
			Assert.Contains("  <Her first offer.>\n  <Her references.>\n", screen);
			Assert.DoesNotContain("<What went wrong with the offer?>", screen);
			Assert.DoesNotContain("<I'm ready.>", screen);
		}

		[Fact]
		public void BiasEncountersOutliveTheProcessForTheStatusNodesTheAlmanacAndTheQuiz()
		{
			NewGame();
			Do("click Dana", "wait 4", "click NEXT", Frame, "click NEXT", "click Tell me about her.", "click NEXT", Frame, "click NEXT");
			// Asking about her stores Tokenism's example text in PlayerPrefs under TOKENISM.
			Assert.Equal("The panel wanted the only woman engineer for the brochure photo.", PlayerPrefs.GetString("TOKENISM"));

			// The game quits to the menu and the run is restarted. Continue then reloads the game,
			// and the almanac lists both biases from the stored encounters.
			Do("call QuestManager.QuitToMainMenu", "wait 1.5");
			Restart();
			Start();
			string screen = Do("call TitleNavUIController.OnContinueSelected", "wait 2", "call InGameHUDUIController.OnAlmanacSelected", Frame);
			Assert.Contains("<Anchoring>", screen);
			Assert.Contains("<Tokenism>", screen);
			screen = Do("click Tokenism");
			Assert.Contains("\"The panel wanted the only woman engineer for the brochure photo.\"", screen);
			Do("click BACK", "call InGameHUDUIController.OnAlmanacSelected");

			// Asked again, Dana has nothing new, and the quiz offers Tokenism enabled.
			screen = Do("click Dana", "wait 4", "click NEXT", Frame, "click NEXT", "click Tell me about her.", "click NEXT", Frame);
			Assert.Contains("\"That's all I know.\"", screen);
			screen = Do("click NEXT", Frame, "click NEXT", "click What went wrong with the offer?", Frame);
			Assert.Contains("  [ ] Tokenism\n", screen);
		}
	}
}
