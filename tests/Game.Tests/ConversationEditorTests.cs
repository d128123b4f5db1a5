/*
 * Runs the conversation editor through the test host's commands: clicks at screen pixels,
 * right-clicks and drags on nodes by number, typing and waits. It checks the text screen the host
 * prints, the files written under Application.dataPath/Resources, and the state other game code
 * reads. The tests create, link, save, reopen, edit and delete nodes, play a saved conversation in
 * the game through ConversationSystem, and check selection, panning, zoom and recentring. Node
 * positions follow a 1280 x 720 view centred on the camera's point: at camera size 5 the height
 * spans 10 units of 72 pixels each, so a click at 500,500 with the camera at (0, 0) gives
 * (-140/72, 140/72) ≈ (-1.9, 1.9).
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The conversation editor as a designer runs it: `dotnet run --project Host -- ConversationEditor`.</summary>
	public class ConversationEditorTests : ToolTest
	{
		/// <summary>
		/// Full path of a saved conversation, given relative to the editor's conversation folder,
		/// for example Saved("Office/EditorTest.xml").
		/// </summary>
		static string Saved(string path) { return Path.Combine(Application.dataPath, "Resources", "TheConversations", path); }

		/// <summary>A new dialogue conversation "EditorTest" in Office: a status node (the start) whose both branches lead to
		/// a dialogue line, and the dialogue leading to a choice of two answers.</summary>
		string MakeConversation()
		{
			RunMainGame();
			Start("ConversationEditor");
			// Creates EditorTest as a Dialogue conversation. The nodes added below get IDs 0, 1
			// and 2 in the order they are made.
			Do("click New", "click New Conversation", "click Enter A Name", "type EditorTest", "click Create", "click Dialogue");
			Do("click Edit", "click Add New Node", "click Dialogue", "click OK", "wait 0.3", "click 500,500", "wait 0.3");
			// Node 0's placeholder text is replaced, and its speaker is changed from the default
			// NOT JAMAL to JAMAL.
			Do("rclick node 0", "click Enter Text Here", "type Welcome to the office.", "click NOT JAMAL", "click JAMAL", "click Close", "wait 0.3");
			Do("click Edit", "click Add New Node", "click Choice", "click OK", "wait 0.3", "click 500,250", "wait 0.3");
			// The two placeholder answers, example and example text, are overwritten in turn.
			Do("rclick node 1", "click AddChoice", "click example", "type Tell me more.", "click example text", "type Goodbye.", "click Close", "wait 0.3");
			Do("click Edit", "click Add New Node", "click Status", "click OK", "wait 0.3", "click 900,250", "wait 0.3");
			// Each None button opens a list and Back returns from it. The action becomes
			// CheckObjective and the state becomes Complete.
			Do("rclick node 2", "click None", "click CheckObjective", "click Back", "click None", "click Complete", "click Back", "click Close", "wait 0.3");
			// Both outcomes of the status check lead to the dialogue line, and its single output
			// leads to the choice.
			Do("drag node 2 OUT TRUE to node 0 IN", "wait 0.3", "drag node 2 OUT FALSE to node 0 IN", "wait 0.3", "drag node 0 OUT 1 to node 1 IN", "wait 0.3");
			// Set Start followed by a click on node 2 makes node 2 the start. Continue stays at
			// node 0, and the screen shows (unsaved) until the save.
			string screen = Do("click Edit", "click Set Start", "wait 0.3", "click node 2", "wait 0.3");
			Assert.Contains("conversation: EditorTest (Dialogue) start 2 continue 0 fails allowed 2 (unsaved)", screen);
			// Saves into the Office folder and returns the screen shown after saving.
			return Do("click Save", "click O", "click Office", "click Save#2");
		}

		/// <summary>
		/// After Restart, opens EditorTest from the Office folder in a new editor and returns its
		/// screen.
		/// </summary>
		string Reopen()
		{
			Restart();
			Start("ConversationEditor");
			return Do("click Open", "click O", "click Office", "click EditorTest", "click Open");
		}

		[Fact]
		public void ANewDialogueConversationIsSavedInItsFolderOpensAgainAndTheGamePlaysIt()
		{
			string screen = MakeConversation();
			// Each expected node line has a {0} slot after its type. The slot is empty for nodes
			// made in this session and " Node" once they are loaded from the file, so "node 0
			// Dialogue{0}" reads "node 0 Dialogue" and then "node 0 Dialogue Node".
			string[] nodes =
			{
				"node 0 Dialogue{0} at (-1.9, 1.9) CONTINUE | Dialogue: Welcome to the office. | Speaker: JAMAL | pegs: IN, OUT 1 -> node 1",
				"node 1 Choice{0} at (-1.9, -1.5) | Speaker: NOT JAMAL | Choice 1: Tell me more. | Choice 2: Goodbye. | pegs: IN, OUT 1, OUT 2",
				"node 2 Status{0} at (3.6, -1.5) START | Action: CheckObjective | ActionName: Name: 01_MeetTheCandidate | CheckState: Complete | pegs: IN, OUT TRUE -> node 0, OUT FALSE -> node 0",
			};
			Assert.Contains("conversation: EditorTest (Dialogue) start 2 continue 0 fails allowed 2\n" + string.Format(string.Join("\n", nodes), ""), screen);
			Assert.True(File.Exists(Saved("Office/EditorTest.xml")));

			// The reopened camera sits at the mean of the three node positions: ((-1.94 - 1.94 +
			// 3.61) / 3, (1.94 - 1.53 - 1.53) / 3) ≈ (-0.1, -0.4).
			screen = Reopen();
			// A loaded node's header names its type "... Node"; the camera is recentred on the nodes.
			Assert.Contains("camera at (-0.1, -0.4) size 5\nconversation: EditorTest (Dialogue) start 2 continue 0 fails allowed 2\n" + string.Format(string.Join("\n", nodes), " Node"), screen);

			// The game: the chapter's NPC is given the conversation, which the conversation system loaded with the others.
			Restart();
			Start();
			// A new game is started from the title menu and the intro is skipped; the Office scene
			// must be the one loaded.
			Assert.StartsWith("== scene: Office", Do("call TitleNavUIController.OnNewGameClicked", "wait 1.6", "click SKIP", "wait 6"));
			GameObject dana = GameObject.Find("Dana");
			// Dana is given the conversation as the content loaded it. From start node 2 the next
			// node is the dialogue line, and the node after that is the choice.
			Conversation conversation = ConversationSystem.AttachConversation(dana, Host.Content.Conversation("Office", "EditorTest"));
			int start = conversation.GetStartingIndex(dana.GetComponent<Character>());
			Assert.Equal(2, start);
			int line = conversation.GetNextNode(start);
			Assert.Equal("Welcome to the office.", conversation.GetNodeMainText(line));
			Assert.Equal("JAMAL", conversation.GetSpeakerName(line));
			Assert.Equal(new[] { "Tell me more.", "Goodbye." }, conversation.GetOptionText(conversation.GetNextNode(line)));
		}

		[Fact]
		public void ACutsceneConversationOffersTheCutsceneNodesAndIsSavedAsACutscene()
		{
			RunMainGame();
			Start("ConversationEditor");
			// With a Cutscene conversation, the node-type list offers Bias but not Boss.
			string screen = Do("click New", "click New Conversation", "click Enter A Name", "type EditorCutscene", "click Create", "click Cutscene", "click Edit", "click Add New Node");
			Assert.Contains("gui Choice: Bias\ngui Button: OK", screen);
			Assert.DoesNotContain("gui Choice: Boss", screen);
			// The node is placed at the screen centre, so at (0, 0). As the only node, it is both
			// start and continue.
			screen = Do("click Dialogue", "click OK", "wait 0.3", "click 640,360", "wait 0.3", "click Save", "click O", "click TownHall", "click Save#2");
			Assert.Contains("conversation: EditorCutscene (Cutscene) start 0 continue 0 fails allowed 2\nnode 0 Dialogue at (0, 0) START CONTINUE | Dialogue: Enter Text Here | Speaker: JAMAL", screen);
			// The saved file records the conversation type and its folder relative to Resources.
			string xml = File.ReadAllText(Saved("TownHall/EditorCutscene.xml"));
			Assert.Contains("<Type>Cutscene</Type>", xml);
			Assert.Contains("<DirPath>TheConversations/TownHall</DirPath>", xml);
		}
	
		[Fact]
		public void AnOpenedConversationIsEditedAndSavedInItsFolderThroughThePromptAndSavedAsAScreenplay()
		{
			MakeConversation();
			Reopen();
			// Node 3 is clicked at 900,500 with the camera recentred near (-0.09, -0.37): 3.61 -
			// 0.09 ≈ 3.5 and 1.94 - 0.37 ≈ 1.6.
			string screen = Do("click Edit", "click Add New Node", "click CriticalBias", "click OK", "wait 0.3", "click 900,500", "wait 0.3");
			Assert.Contains("node 3 CriticalBias at (3.5, 1.6) | CriticalBias:  | pegs: IN, OUT CORRECT, OUT IGNORED, OUT INCORRECT", screen);
			// The CriticalBiasState button makes a node shown as CriticalBiasStatus. Clicking at
			// 200,100 gives (-6.11 - 0.09, -3.61 - 0.37) ≈ (-6.2, -4).
			screen = Do("click Edit", "click Add New Node", "click CriticalBiasState", "click OK", "wait 0.3", "click 200,100", "wait 0.3");
			Assert.Contains("node 4 CriticalBiasStatus at (-6.2, -4) | CriticalBias:  | BiasState:  | pegs: IN, OUT TRUE, OUT FALSE", screen);
			Do("rclick node 0", "click Welcome to the office.", "type Welcome back.", "click Close", "wait 0.3");
			// A right-click on the link from node 2's OUT FALSE asks before deleting it. Deleting
			// node 1 then asks in its own box without opening the node's edit window.
			screen = Do("rclick node 2 OUT FALSE line");
			Assert.Contains("gui Label: Are you sure you want to delete this line?", screen);
			screen = Do("click Confirm", "wait 0.3", "rclick node 1", "click Delete");
			Assert.Contains("gui Box: Are you sure you want to delete selected node?", screen);
			Assert.DoesNotContain("gui Window: Edit Node", screen);
			// Node 2 becomes the continue node, and the allowed fails go from 2 to 4.
			Do("click Confirm", "wait 0.3", "click Edit", "click Set Continue", "wait 0.3", "click node 2", "wait 0.3");
			Do("click Edit", "click Set Number of Fails", "click 4", "click OK");
			// Give Item puts the Notebook into the game's own inventory, which InventoryManager
			// confirms.
			screen = Do("click Edit", "click Edit Inventory", "click Notebook", "click Give Item");
			Assert.Contains("gui Box: In Inventory:\ngui Button: True", screen);
			Assert.True(InventoryManager.m_singleton.HasItem("Notebook"));
			// Opening another file with unsaved changes prompts first. Saving from that prompt
			// writes Office/EditorTest.xml, in the opened file's folder, and writes nothing at the
			// folder root.
			screen = Do("click Close", "click Open");
			Assert.Contains("gui Label: If you continue without saving you will lose the current conversation.", screen);
			Do("click Save#2");
			Assert.False(File.Exists(Saved("EditorTest.xml")));
			Assert.Contains("Welcome back.", File.ReadAllText(Saved("Office/EditorTest.xml")));

			// The reloaded file keeps the edits: node 1 is gone, along with node 0's link to it;
			// node 2's OUT FALSE link is gone; and node 2 is both start and continue.
			screen = Reopen();
			Assert.Contains("conversation: EditorTest (Dialogue) start 2 continue 2 fails allowed 4\n"
				+ "node 0 Dialogue Node at (-1.9, 1.9) | Dialogue: Welcome back. | Speaker: JAMAL | pegs: IN, OUT 1\n"
				+ "node 2 Status Node at (3.6, -1.5) START CONTINUE | Action: CheckObjective | ActionName: Name: 01_MeetTheCandidate | CheckState: Complete | pegs: IN, OUT TRUE -> node 0, OUT FALSE\n"
				+ "node 3 CriticalBias Node", screen);

			// A Drafts folder is made under Office, and the folder list then shows Drafts after
			// Office.
			screen = Do("click New", "click New Directory", "click Name", "type Drafts", "click O", "click Office", "click Confirm", "click Open");
			Assert.True(Directory.Exists(Saved("Office/Drafts")));
			Assert.Contains("gui Button: Office\ngui Button: Drafts", Do("click O", "click O"));
			// Save as script writes a text screenplay named after the conversation to
			// Resources/Scripts, with the edited line listed first under the dialogue heading.
			Do("click Open", "click Save", "click Save as script", "click Save#2");
			string script = File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "Scripts", "EditorTest-script.txt"));
			Assert.Contains("-- Dialog Lines --", script);
			Assert.Contains("1.  Actor: Welcome back.", script);
		}
	
		[Fact]
		public void ASampleConversationOpensWithItsNodesApartAndADeletedNodeTakesAllItsIncomingLinesAndChildIds()
		{
			RunMainGame();
			Start("ConversationEditor");
			// Opens the sample DanaIntro conversation, in which both pegs of node 11 lead to node
			// 2.
			string screen = Do("click Open", "click O", "click Office", "click DanaIntro", "click Open", "wait 0.3");
			Assert.Contains("node 11 Item Node at (-4, -24) | Dialogue: Dana gives her notebook. | Action: GiveItem | ItemName: Notebook | pegs: IN, OUT TRUE -> node 2, OUT FALSE -> node 2\n", screen);
			Assert.Contains("node 14 Quest Node at (16, -16) (editing) | Action: StartObjective | Objective: 02_CheckTheReferences |", Do("rclick node 14"));
			Do("click Close", "wait 0.3");
			// Takes the collider bounds of each node's plane. Two rectangles overlap only where
			// both their x ranges and their y ranges overlap, so every pair must be apart on x or
			// on y.
			Bounds[] planes = Object.FindObjectsOfType<ConversationEditorNode>().Select(n => n.transform.Find("PlaneParent/Plane").GetComponent<Collider>().bounds).ToArray();
			for (int i = 0; i < planes.Length; i++)
				for (int j = i + 1; j < planes.Length; j++)
					Assert.False(planes[i].min.x < planes[j].max.x && planes[j].min.x < planes[i].max.x && planes[i].min.y < planes[j].max.y && planes[j].min.y < planes[i].max.y);

			// Node 2 ("What do you need ...") is reached from seven nodes, from both pegs of the item node.
			screen = Do("rclick node 2", "click Delete", "click Confirm", "wait 1", "click Save", "click Office", "click DanaIntro", "type DanaDraft", "click Save#2");
			// After node 2 is deleted and the conversation saved as DanaDraft, node 11 keeps its
			// pegs but not their links, and the file holds no <int>2</int> at all.
			Assert.Contains("node 11 Item Node at (-4, -24) | Dialogue: Dana gives her notebook. | Action: GiveItem | ItemName: Notebook | pegs: IN, OUT TRUE, OUT FALSE\n", screen);
			Assert.DoesNotContain("<int>2</int>", File.ReadAllText(Saved("Office/DanaDraft.xml")));
		}

		/// <summary>The node windows' lists share their selection: a choice far down a long list (the critical bias states,
		/// the status actions) must not break the shorter list of the next node opened (the boss's biases, the item actions).</summary>
		[Fact]
		public void ANodeWindowOpensWhateverPlaceTheLongerListOfAnotherNodeLeftTheSelectionAt()
		{
			RunMainGame();
			Start("ConversationEditor");
			Do("click Open", "click O", "click Office", "click DanaIntro", "click Open", "wait 0.3");
			// Adds a Boss node, numbered 123 here, and sets its type to BIAS.
			Do("click Edit", "click Add New Node", "click Boss", "click OK", "wait 0.3", "click 640,100", "wait 0.3", "rclick node 123", "click BIAS", "click Close", "wait 0.3");
			// Node 34's lists are used far down, first the correct state and then NotEncountered,
			// before node 123 is opened again. Its bias name and type must still read as set.
			string screen = Do("rclick node 34", "click correct", "click NotEncountered", "click Back", "click Close", "wait 0.3", "rclick node 123");
			Assert.Contains("node 34 CriticalBiasStatus Node at (3, -24) | CriticalBias: Salary Quiz | BiasState: NotEncountered |", screen);
			Assert.Contains("node 123 Boss at (36.3, -18.4) (editing) | BiasName: Anchoring Example | BossType: BIAS |", screen);
			// The same sequence runs with node 50's status actions, followed by node 11's shorter
			// list of item actions.
			Do("click Close", "wait 0.3", "rclick node 50", "click CheckIfAlreadySpokenTo", "click CheckFailState", "click Back", "click Close", "wait 0.3");
			screen = Do("rclick node 11", "click GiveItem", "click GiveItem", "click Back");
			Assert.Contains("node 11 Item Node at (-4, -24) (editing) | Dialogue: Dana gives her notebook. | Action: GiveItem | ItemName: Notebook |", screen);
		}

		[Fact]
		public void NodesAreDraggedSelectedAndRubberBandSelectedAndTheCameraPansZoomsAndRecentres()
		{
			RunMainGame();
			Start("ConversationEditor");
			Do("click New", "click New Conversation", "click Create", "click Dialogue");
			Do("click Edit", "click Add New Node", "click Dialogue", "click OK", "wait 0.3", "click 400,360", "wait 0.3");
			Do("click Edit", "click Add New Node", "click Dialogue", "click OK", "wait 0.3", "click 880,360", "wait 0.3");
			// Nodes clicked at 400,360 and 880,360 stand at (±240/72, 0) ≈ (±3.3, 0). Dragging
			// node 0 to 400,200 moves it to y -160/72 ≈ -2.2 and leaves node 1 where it is.
			string screen = Do("drag node 0 to 400,200", "wait 0.3");
			Assert.Contains("node 0 Dialogue at (-3.3, -2.2) START CONTINUE | ", screen);
			Assert.Contains("node 1 Dialogue at (3.3, 0) | ", screen);

			// With both nodes ctrl-selected, dragging node 1 up 240 pixels (3.3 units) moves node
			// 0 by the same amount: -2.2 + 3.3 = 1.1.
			screen = Do("ctrl+click node 0", "wait 0.3", "ctrl+click node 1", "wait 0.3", "drag node 1 to 880,600", "wait 0.3");
			Assert.Contains("node 0 Dialogue at (-3.3, 1.1) START CONTINUE (selected) | ", screen);
			Assert.Contains("node 1 Dialogue at (3.3, 3.3) (selected) | ", screen);

			// Dragging on empty space pans the camera and clears the selection. A shift-drag box
			// over almost the whole screen selects both nodes again.
			screen = Do("drag 640,680 to 340,680", "wait 0.3");
			Assert.Contains("camera at (1.8, 0) size 5", screen);
			Assert.DoesNotContain("(selected)", screen);
			screen = Do("shift+drag 20,650 to 1260,20", "wait 0.3");
			Assert.Contains("node 0 Dialogue at (-3.3, 1.1) START CONTINUE (selected) | ", screen);
			Assert.Contains("node 1 Dialogue at (3.3, 3.3) (selected) | ", screen);

			// Each scroll step changes the camera size by 1. Key C recentres on the mean node
			// position: ((-3.3 + 3.3) / 2, (1.1 + 3.3) / 2) = (0, 2.2).
			Assert.Contains("camera at (1.8, 0) size 4", Do("scroll 1"));
			Assert.Contains("camera at (1.8, 0) size 5", Do("scroll -1"));
			Assert.Contains("camera at (0, 2.2) size 5", Do("key C"));
		}
	}
}
