/*
 * Drives the Office level's scripted events by walking the player into named trigger volumes, then
 * checks what the screen, scene objects and saved state show. Office starts a new game with a
 * single SKIP. Volume and Shown look up event volumes and objects by name. Reload quits to the
 * title and comes back through Continue, so effects that must survive a load are checked after it.
 * Some tests start a scenario from the title's chapter guide, and leaving it through an event
 * volume returns to the title.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The first chapter's scripted events (Host/LevelEvents.cs), run by walking into their volumes.</summary>
	public class ScriptedEventTests : HostTest
	{
		string Office()
		{
			Start();
			// The 1.6-second wait lets the intro slides appear before SKIP. The eight-second wait
			// lets the level settle.
			return Do("call TitleNavUIController.OnNewGameClicked", "wait 1.6", "click SKIP", "wait 8");
		}

		/// <summary>
		/// Transform.Find searches the Event Volumes children and, unlike GameObject.Find, also
		/// finds inactive ones.
		/// </summary>
		static BoxCollider Volume(string name) { return GameObject.Find("Event Volumes").transform.Find(name).GetComponent<BoxCollider>(); }

		/// <summary>
		/// GameObject.Find skips inactive objects, so a hidden object counts as not shown.
		/// </summary>
		static bool Shown(string name) { return GameObject.Find(name) != null; }

		string Reload() { return Do("call QuestManager.QuitToMainMenu", "wait 1.5", "call TitleNavUIController.OnContinueSelected", "wait 3"); }

		[Fact]
		public void TheMeetingRoomWaitsRunsWhatItsConditionsAllowOpensTheBackDoorForAWhileCountsVisitsAcrossLoadsAndStillEndsTheFacilitatorsScenario()
		{
			Start();
			// Started from the chapter guide, walking into the meeting room ends the scenario and
			// returns to the title, reopened on the chapter's page.
			string screen = Do("click GUIDE BY CHAPTER", "click THE INTERVIEW", "click FIRST IMPRESSIONS", "wait 1.5", "click Meeting Room", "wait 8");
			Assert.StartsWith("== scene: Main Menu", screen);
			Assert.Contains("\"THE INTERVIEW\"", screen);

			Do("call TitleNavUIController.OnNewGameClicked", "wait 1.6", "click SKIP", "wait 8");
			Do(TalkToDana);
			// With this PlayerPrefs value set, the checks below expect the file reminder to show
			// and the hint not to.
			PlayerPrefs.SetString(Host.Biases.CriticalBiasName, "correct");
			// The reminder is absent at 4.3 seconds and present at 5.3 seconds, which pins the
			// event's delay between the two.
			Do("click Meeting Room", "wait 4.3");
			Assert.False(Shown("Reminder: Read The File"));
			Do("wait 1");
			Assert.True(Shown("Reminder: Read The File"));
			Assert.False(Shown("Hint: First Numbers Stick"));
			Assert.True(Volume("Back Door").isTrigger);

			Do("wait 3", "click Back Door", "wait 3");
			// Once the player has passed through, the back door's collider is no longer a trigger
			// and its sign is gone.
			Assert.False(Volume("Back Door").isTrigger);
			Assert.False(Shown("Back Door Sign"));

			// A second visit makes the meeting room's collider solid. After Reload the reminder no
			// longer appears, so the visit count is restored from saved data.
			Do("click Ground", "wait 3", "click Meeting Room", "wait 3");
			Assert.False(Volume("Meeting Room").isTrigger);
			Reload();
			Do("click Meeting Room", "wait 4");
			Assert.False(Shown("Reminder: Read The File"));
		}

		[Fact]
		public void TheReceptionsCandidateSaysHelloThenTheCourierComesOverAndTheCandidateFollowsThePlayerUntilThePlayerLeaves()
		{
			string screen = Office();
			// Entering reception leaves the courier in place and starts Jordan turning, still in
			// his Custom state.
			Assert.Contains("Courier at (14, -4) Custom", screen);
			screen = Do("click Reception", "wait 2");
			Assert.Contains("Jordan at (12, -12) Custom", screen);
			Assert.Contains("Courier at (14, -4) Custom", screen);
			Assert.True(GameObject.Find("Jordan").GetComponent<Character>().IsTurning());

			screen = Do("wait 5");
			Assert.Contains("[InGameConversationUIController]\n  \"Hello! I'm Jordan, here for the interview.\"", screen);
			Assert.Contains("Courier at (14, -4) Custom", screen);
			screen = Do("click NEXT", "wait 5");
			// After the greeting, the courier walks over and switches to IdleAction once he
			// arrives.
			Assert.Contains("Courier at (10.1, -11.8) Custom", screen);
			screen = Do("wait 3");
			Assert.Contains("Courier at (10.1, -11.8) IdleAction", screen);
			Assert.Contains("Jordan at (9.4, -9) Idle", screen);
			GameObject jordan = GameObject.Find("Jordan"), alex = GameObject.Find("Alex"), dana = GameObject.Find("Dana");
			// While Jordan follows, his collider is off. The mask is shifted right by the "NPC
			// only" area index and masked with 1, which reads that one bit; it must be 0, so the
			// player's agent cannot walk that area.
			Assert.False(jordan.GetComponent<BoxCollider>().enabled);
			Assert.Equal(0, alex.GetComponent<NavMeshAgent>().areaMask >> NavMesh.GetAreaFromName("NPC only") & 1);
			Vector3 toAlex = alex.transform.position - dana.transform.position;
			// The angle is measured in the horizontal plane only, so a height difference cannot
			// push Dana's facing past ten degrees.
			Assert.True(Vector3.Angle(dana.transform.forward, new Vector3(toAlex.x, 0, toAlex.z)) < 10);

			// Walking away ends the follow: Jordan returns to his spot and his collider is enabled
			// again.
			screen = Do("click Ground", "wait 4");
			Assert.Contains("Jordan at (12, -12) Custom", screen);
			Assert.True(jordan.GetComponent<BoxCollider>().enabled);

			// A press on the courier, dragged off onto the floor, is no click: the player stays where they are.
			Vector3 before = alex.transform.position;
			// World points are projected through the main camera. The press lands on the courier's
			// collider centre, and the release lands on floor away from the player.
			EngineHost.MousePosition = Camera.main.WorldToScreenPoint(GameObject.Find("Courier").GetComponent<Collider>().bounds.center);
			EngineHost.MouseDown(0);
			EngineHost.Step();
			EngineHost.MousePosition = Camera.main.WorldToScreenPoint(before + new Vector3(-3, 0, -2));
			EngineHost.Step();
			EngineHost.MouseUp(0);
			Do("wait 1");
			Assert.Equal(before, alex.transform.position);
		}

		[Fact]
		public void TheLoungePartyPlaysUnderCutsceneBarsAndTalkingToDanaHighlightsHerAndTurnsHerBack()
		{
			Office();
			string screen = Do("click Lounge", "wait 5.5");
			Assert.Contains("[cutscene bars]", screen);
			Assert.Contains("playing: Party Music", screen);
			Assert.Contains(": \"Welcome to the team!\"", screen);
			// The props line must end right after the door's rotation, so no other prop may be
			// listed on it.
			Assert.Contains("props: Marker: 01_MeetTheCandidate, Welcome Banner, Decorations, Lounge Door turned 90\n", screen);
			Assert.True(Shown("Balloons"));
			Assert.True(GameObject.Find("Confetti").GetComponent<ParticleSystem>().isPlaying);

			screen = Do("wait 2.5");
			Assert.Contains("\"Everyone likes them already.\"", screen);
			Assert.Contains(": \"The candidate's file is in the filing cabinet.\"", screen);
			// Two NEXT clicks end the party conversation, which removes the bars, the bubbles and
			// the quest object marker.
			screen = Do("click NEXT", "click NEXT", "wait 2");
			Assert.DoesNotContain("[cutscene bars]", screen);
			Assert.DoesNotContain("bubble", screen);
			Assert.False(Shown("Important Quest Object Marker"));

			// This relies on the highlight ring being the MeshRenderer that FindObjectOfType
			// returns.
			MeshRenderer ring = Object.FindObjectOfType<MeshRenderer>();
			Character dana = GameObject.Find("Dana").GetComponent<Character>();
			Do("click Dana", "wait 3");
			Assert.True(ring.enabled);
			Assert.Equal(dana.transform.position, ring.transform.position);
			// Same choices as TalkToDana after its opening click and wait, with a longer final
			// wait so Dana can finish turning.
			Do("click NEXT", "wait 0.1", "click NEXT", "click I'm ready.", "wait 0.1", "click NEXT", "wait 0.1", "click NEXT", "click NEXT", "wait 0.1",
				"click NEXT", "wait 1.5");
			Assert.False(ring.enabled);
			Assert.False(dana.IsTurning());
			// Dana ends facing yaw 180, within one degree.
			Assert.InRange(dana.transform.eulerAngles.y, 179f, 181f);

			// The marker stays hidden after Reload, so its removal is part of the saved state.
			Reload();
			Assert.False(Shown("Important Quest Object Marker"));
		}

		[Fact]
		public void TheElevatorGoesToTheTownHallAndTheFrontDoorLeadsOut()
		{
			Office();
			string screen = Do("click Elevator", "wait 5");
			Assert.StartsWith("== scene: Town Hall", screen);
			Assert.Contains("Marcus at", screen);
			// Unlike NEXT CHAPTER, the elevator keeps The Interview as the quest in Town Hall.
			Assert.Contains("quest: The Interview", screen);

			screen = Do("call QuestManager.GoToMainMenu", "wait 1.5", "click GUIDE BY CHAPTER", "click THE INTERVIEW", "click FIRST IMPRESSIONS", "wait 1.5",
				"click Front Door", "wait 4");
			Assert.StartsWith("== scene: Main Menu", screen);
			// Leaving through the front door clears the active quest.
			Assert.Null(QuestManager.GetActiveQuest());
		}

		[Fact]
		public void TheBossOfficeEndsTheGameWhoseContinueResumesAtTheCheckpointAndWhoseQuitGoesToTheTitle()
		{
			Office();
			string screen = Do("click Boss Office", "wait 6");
			Assert.StartsWith("== scene: GameOver", screen);
			Assert.Contains("playing: Game Over Music", screen);
			// CONTINUE from the game-over scene reloads the Office checkpoint: the first objective
			// is Started and Alex is back at the spawn point.
			screen = Do("click CONTINUE", "wait 3");
			Assert.StartsWith("== scene: Office", screen);
			Assert.Contains("quest: The Interview\n  - 01_MeetTheCandidate: Started", screen);
			Assert.Contains("Alex at (0, -6)", screen);

			screen = Do("click Boss Office", "wait 6", "click QUIT", "wait 2");
			Assert.StartsWith("== scene: Main Menu", screen);
			Assert.Contains("<GUIDE BY CHAPTER>", screen);
		}

		/// <summary>A second chat bubble for Dana, begun while the lounge's cheer shows, waits until the cheer is gone.</summary>
		[Fact]
		public void ASecondChatBubbleForTheSameCharacterWaitsForTheFirst()
		{
			Office();
			GameActionDisplayChatBubble cheer = GameObject.Find("Dana Cheers").GetComponent<GameActionDisplayChatBubble>();
			// The copy keeps the cheer's settings with new text. Executing it 0.1 seconds after
			// the cheer makes both bubbles target Dana at once.
			GameActionDisplayChatBubble again = Object.Instantiate(cheer);
			again.textToDisplay = "There's cake in the kitchen.";
			cheer.Execute();
			Do("wait 0.1");
			again.Execute();
			string screen = Do("wait 1");
			Assert.Contains(": \"Welcome to the team!\"", screen);
			Assert.DoesNotContain("cake", screen);
			// Only once the first bubble is gone does the queued one show.
			screen = Do("wait 2");
			Assert.Contains(": \"There's cake in the kitchen.\"", screen);
			Assert.DoesNotContain("Welcome to the team!", screen);
		}

		/// <summary>The Reception's start of a conversation pointed at the courier, who has none, logs an error and leaves the
		/// player free.</summary>
		[Fact]
		public void StartingAConversationWithACharacterWhoHasNoneLeavesThePlayerFree()
		{
			Office();
			// The short wait before Execute lets the courier spawn, so the spawner has a character
			// to point at.
			GameActionStartConversation talk = Spawn<GameActionStartConversation>("Talk To The Courier");
			talk.characterToSpeakToSpawner = GameObject.Find("Courier Spawn").GetComponent<SpawnCharacter>();
			Do("wait 0.1");
			talk.Execute();
			// Game.Execute is used instead of Do, because Do would fail the test on the expected
			// [Error] line.
			string screen = Game.Execute("wait 0.5");
			Assert.DoesNotContain("[InGameConversationUIController]", screen);
			Assert.False(ConversationSystem.IsHavingConvo());
			// DisableMouse must be back at 0, so the failed start leaves no input lock behind.
			Assert.Equal(0, MouseController.DisableMouse);
			Assert.Contains("[Error] Unable to find a conversation on Courier", Log.ToString());
		}
	}
}
