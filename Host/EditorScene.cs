// The start: the "ConversationEditor" scene, the designers' conversation editor as its scene file lays it out. The main
// camera (orthographic, looking at the plane the nodes lie in) holds the IMGUI controller, the editor with its node,
// peg, line and star prefabs, the input controller and the camera controller; beside it are the conversation folders
// (Conversations), and the managers the node windows read: the save system, the bias manager and the inventory that the
// item database fills. Each node prefab has the child objects and text meshes its code finds by name.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Builds the conversation editor scene and gives a text view of it: Screen lists every node
	/// with its texts, markers and pegs, and Find turns a name written in Screen's terms back into
	/// a world position. Both use PegName, so the two stay in step.
	/// </summary>
	public static class EditorScene
	{
		public const string Name = "ConversationEditor";

		public static void Build()
		{
			// The layer must exist before any node prefab is built, because Node puts each plane
			// on it through LayerMask.NameToLayer, which returns -1 for an undefined name.
			EngineHost.DefineLayer(11, "Development");
			Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
			camera.tag = "MainCamera";
			camera.orthographic = true;
			// This size of 5 is also passed to the camera controller as its drag speed.
			camera.orthographicSize = 5f;
			camera.transform.position = new Vector3(0f, 0f, -10f);
			GameObject holder = camera.gameObject;

			ConvoEditorGUIController gui = holder.AddComponent<ConvoEditorGUIController>();
			gui.mGUISkin = ScriptableObject.CreateInstance<GUISkin>();
			gui.PointerCursor = new Texture2D(16, 16) { name = "Pointer Cursor" };
			gui.HandCursor = new Texture2D(16, 16) { name = "Hand Cursor" };

			// One highlight object is shared by every node prefab and by the input controller.
			GameObject highlight = EngineHost.Prefab("Highlight", null);
			// The same line prefab serves the editor, which draws connections with it, and the
			// input controller.
			GameObject line = EngineHost.Prefab("Line", go => { go.tag = "ConvoEditorLine"; go.AddComponent<LineRenderer>(); });
			ConversationEditor editor = holder.AddComponent<ConversationEditor>();
			editor.prefabLineRenderer = line;
			editor.prefabPeg = EngineHost.Prefab("Peg", go =>
			{
				go.tag = "ConvoEditorPeg";
				go.AddComponent<ConvoEditorPeg>();
				// A 0.4-unit cube around each peg is what the pointer hits.
				go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
			});
			editor.prefabGoldStar = EngineHost.Prefab("Gold Star", null);
			editor.prefabSilverStar = EngineHost.Prefab("Silver Star", null);
			editor.prefabDefaultConversationCharacter = Content.Npc("Dana");
			// The ChoiceNumber child is how Screen recognises a choice among a node's text
			// children and prints it as "Choice 1: example".
			GameObject choice = Label("Choice", "example");
			Host.Build.Child(choice.transform, "ChoiceNumber").AddComponent<TextMesh>().text = "1:";
			GameObject yes = Label("True", "TRUE"), no = Label("False", "FALSE");

			// Each trailing name becomes a direct TextMesh child of the node. Screen prints the
			// active ones as "name: text", so these names are the labels seen in its output.
			editor.prefabDialogueNode = Node<DialogueEditorNode>("Dialogue Node", highlight, "Dialogue", "Speaker");
			editor.prefabDataNode = Node<DataEditorNode>("Data Node", highlight, "Question", "Speaker", "Title");
			editor.prefabChoiceNode = Node<ChoiceEditorNode>("Choice Node", highlight, "Speaker");
			editor.prefabChoiceNode.GetComponent<ChoiceEditorNode>().choiceObject = choice;
			editor.prefabItemNode = Node<ItemEditorNode>("Item Node", highlight, "Dialogue", "Action", "ItemName");
			editor.prefabQuestNode = Node<QuestEditorNode>("Quest Node", highlight, "Action", "Objective");
			editor.prefabAnimationNode = Node<AnimationEditorNode>("Animation Node", highlight, "Animation", "Speaker");
			editor.prefabStatusNode = Node<StatusEditorNode>("Status Node", highlight, "Action", "ActionName", "CheckState");
			// Screen special-cases ActionName and prints this Info text before the value, giving
			// "ActionName: Name: …".
			Host.Build.Child(editor.prefabStatusNode.transform.Find("ActionName"), "Info").AddComponent<TextMesh>().text = "Name:";
			editor.prefabStatusNode.transform.Find("CheckState").GetComponent<TextMesh>().text = ObjectiveState.None.ToString();
			editor.prefabBiasNode = Node<BiasEditorNode>("Bias Node", highlight, "Bias");
			editor.prefabCriticalBiasNode = Node<CriticalBiasEditorNode>("Critical Bias Node", highlight, "CriticalBias");
			CriticalBiasEditorNode critical = editor.prefabCriticalBiasNode.GetComponent<CriticalBiasEditorNode>();
			critical.correctObject = Label("Correct", "CORRECT");
			critical.continueObject = Label("Continue", "IGNORED");
			critical.incorrectObject = Label("Incorrect", "INCORRECT");
			editor.prefabBossNode = Node<BossEditorNode>("Boss Node", highlight, "ItemName", "BiasName", "BossType");
			editor.prefabCriticalBiasStatusNode = Node<CriticalBiasStatusEditorNode>("Critical Bias Status Node", highlight, "CriticalBias", "BiasState");
			editor.prefabBiasEventNode = Node<BiasEventEditorNode>("Bias Event Node", highlight, "BiasEventName", "BiasEventType");
			// These fields are set by their string names, so each string must match the node
			// class's field exactly.
			Host.Build.Set(editor.prefabStatusNode.GetComponent<StatusEditorNode>(), "trueObject", yes);
			Host.Build.Set(editor.prefabStatusNode.GetComponent<StatusEditorNode>(), "falseObject", no);
			// Node<T> added the concrete type, which derives from ConversationEditorNode, so
			// GetComponent on the base type finds it. All three prefabs share the same TRUE and
			// FALSE label prefabs.
			foreach (GameObject prefab in new[] { editor.prefabItemNode, editor.prefabBossNode, editor.prefabCriticalBiasStatusNode })
			{
				Host.Build.Set(prefab.GetComponent<ConversationEditorNode>(), "trueObject", yes);
				Host.Build.Set(prefab.GetComponent<ConversationEditorNode>(), "falseObject", no);
			}

			holder.AddComponent<ConversationEditorCameraController>().DragSpeedModifier = camera.orthographicSize;
			ConversationEditorInputController input = holder.AddComponent<ConversationEditorInputController>();
			input.mHighlight = highlight;
			input.mLine = line;

			new GameObject("Conversations").AddComponent<Conversations>();
			var managers = new GameObject("Managers");
			managers.AddComponent<SaveSystem>();
			// The manager's definition list is filled from the content before any node window
			// reads it.
			managers.AddComponent<BiasManager>().mBiasDefinitions.AddRange(Content.BiasDefinitions);
			managers.AddComponent<InventoryManager>();
		}

		/// <summary>A node prefab: the node script, its type header and label, the plane it is clicked by (Development layer),
		/// the start and continue markers, and the text meshes its type shows.</summary>
		static GameObject Node<T>(string name, GameObject highlight, params string[] texts) where T : ConversationEditorNode
		{
			return EngineHost.Prefab(name, go =>
			{
				// Turning -90 degrees about x points the node's local up axis along world -z,
				// toward the camera at z = -10. The plane's collider, thin along its local y,
				// therefore lies in the view plane.
				go.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
				TextMesh type = Host.Build.Child(go.transform, "NodeType").AddComponent<TextMesh>();
				Host.Build.Child(type.transform, "Label").AddComponent<TextMesh>();
				Transform plane = Host.Build.Child(Host.Build.Child(go.transform, "PlaneParent").transform, "Plane").transform;
				// This depends on Build having defined layer 11 first.
				plane.gameObject.layer = LayerMask.NameToLayer("Development");
				plane.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 0.1f, 10f);
				Transform markers = Host.Build.Child(go.transform, "StartContinue").transform;
				// Screen and Find look up the markers by the exact path
				// StartContinue/StartHolder/Start (and …/ContinueHolder/Continue). START or
				// CONTINUE is printed only while the marker is active in the hierarchy.
				Host.Build.Child(Host.Build.Child(markers, "StartHolder", false).transform, "Start").AddComponent<TextMesh>().text = "START";
				Host.Build.Child(Host.Build.Child(markers, "ContinueHolder", false).transform, "Continue").AddComponent<TextMesh>().text = "CONTINUE";
				// These are direct children of the node, which is the level Screen scans.
				foreach (string text in texts) Host.Build.Child(go.transform, text).AddComponent<TextMesh>();
				go.AddComponent<T>().mHighlight = highlight;
			});
		}

		static GameObject Label(string name, string text) { return EngineHost.Prefab(name, go => go.AddComponent<TextMesh>().text = text); }

		// ------------------------------------------------------------------------------------------------ the screen

		static IEnumerable<ConversationEditorNode> Nodes()
		{
			// With no tree loaded, the result is empty, so Screen prints only the camera line and
			// Find fails.
			if (ConversationEditor.convoTree == null) return new ConversationEditorNode[0];
			// Unity's == treats destroyed objects as null, so removed nodes are skipped. Ordering
			// by NodeID keeps Screen's lines stable between calls.
			return ConversationEditor.convoTree.mTree.Values.Where(go => go != null).Select(go => go.GetComponent<ConversationEditorNode>()).OrderBy(n => n.NodeID);
		}

		/// <summary>
		/// Only x and y are printed, with invariant culture and at most one decimal. For example,
		/// (2.04, 3.46, -10) becomes "(2, 3.5)".
		/// </summary>
		static string At(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#})", v.x, v.y); }

		/// <summary>The editor's world: the conversation, the camera, and each node with its texts, markers and pegs.</summary>
		public static string Screen()
		{
			ConversationEditor editor = ConversationEditor.m_singleton;
			// An empty string means there is nothing to describe yet.
			if (editor == null || Camera.main == null) return "";
			var sb = new StringBuilder();
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "camera at {0} size {1:0.#}", At(Camera.main.transform.position), Camera.main.orthographicSize));
			// The conversation line appears only while one is loaded. An unsaved edit (pDirty) is
			// marked " (unsaved)".
			if (ConversationEditor.mConversationLoaded && editor.mLoadedConversationData != null)
			{
				var data = editor.mLoadedConversationData._data;
				sb.AppendLine(string.Format("conversation: {0} ({1}) start {2} continue {3} fails allowed {4}{5}", data.Name, data.Type, data.StartNode,
					data.ContinueNode, data.NumberOfFailsAllowed, editor.pDirty ? " (unsaved)" : ""));
			}
			foreach (ConversationEditorNode node in Nodes())
			{
				Transform t = node.transform;
				// Each line starts with the id and the type header's text, followed by the
				// header's Label child in quotes when it is not empty.
				var line = new StringBuilder("node " + node.NodeID + " " + t.Find("NodeType").GetComponent<TextMesh>().text);
				string label = t.Find("NodeType/Label").GetComponent<TextMesh>().text;
				if (!string.IsNullOrEmpty(label)) line.Append(" \"" + label + "\"");
				line.Append(" at " + At(t.position));
				if (t.Find("StartContinue/StartHolder/Start").gameObject.activeInHierarchy) line.Append(" START");
				if (t.Find("StartContinue/ContinueHolder/Continue").gameObject.activeInHierarchy) line.Append(" CONTINUE");
				if (node.selected) line.Append(" (selected)");
				// "selected" is the node's own flag. "editing" means the input controller holds
				// this node as its current one; the two can differ.
				if (ConversationEditorInputController.mSelectedNode == node.gameObject) line.Append(" (editing)");
				foreach (Transform child in t)
				{
					TextMesh text = child.GetComponent<TextMesh>();
					// Children without a TextMesh (the plane, the markers) are skipped, as is the
					// header, which is already printed, and any hidden field.
					if (text == null || child.name == "NodeType" || !child.gameObject.activeInHierarchy) continue;
					Transform number = child.Find("ChoiceNumber");
					if (number != null) line.Append(" | Choice " + number.GetComponent<TextMesh>().text + " " + text.text);
					else if (child.name == "ActionName") line.Append(" | ActionName: " + child.Find("Info").GetComponent<TextMesh>().text + " " + text.text);
					else line.Append(" | " + child.name + ": " + text.text);
				}
				// The in-peg is always listed first as IN. Each out-peg follows under its PegName,
				// plus "-> node N" when its line has an end point.
				line.Append(" | pegs: IN");
				foreach (ConvoEditorPeg peg in node.outPegs)
				{
					line.Append(", " + PegName(peg));
					if (peg.Line != null && peg.Line.endPoint != null) line.Append(" -> node " + peg.Line.endPoint.GetComponent<ConversationEditorNode>().NodeID);
				}
				sb.AppendLine(line.ToString());
			}
			return sb.ToString();
		}

		static string PegName(ConvoEditorPeg peg)
		{
			// Peg names must begin with "ConvoEditorPeg-". The rest of the name is used as is,
			// unless the next condition applies.
			string name = peg.name.Substring("ConvoEditorPeg-".Length);
			Transform label = peg.transform.childCount > 0 ? peg.transform.GetChild(0) : null;
			// The rest of the name becomes "OUT " plus the first child's text only when it
			// contains a dash and that child has a TextMesh. For example, ConvoEditorPeg-A-B with
			// child text "1" gives "OUT 1", while ConvoEditorPeg-Yes gives "Yes".
			return label != null && label.GetComponent<TextMesh>() != null && name.Contains("-") ? "OUT " + label.GetComponent<TextMesh>().text : name;
		}

		/// <summary>Where a name of the screen is in the world: "node 2" (its plane), "node 2 IN" or "node 2 OUT 1" (a peg,
		/// by the name the screen gives it), "node 2 OUT 1 line" (the middle of the line leaving that peg).</summary>
		public static bool Find(string name, out Vector3 world)
		{
			world = Vector3.zero;
			string[] words = name.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
			// The first word must be "node" (any case) and the second a whole number; otherwise
			// nothing is found.
			if (words.Length < 2 || words[0].ToLowerInvariant() != "node" || !int.TryParse(words[1], out int id)) return false;
			ConversationEditorNode node = Nodes().FirstOrDefault(n => n.NodeID == id);
			if (node == null) return false;
			string rest = string.Join(" ", words.Skip(2));
			// The suffix needs a preceding space. "node 2 OUT 1 line" leaves "OUT 1" with line
			// set, while "node 2 line" is read as a peg called "line".
			bool line = rest.EndsWith(" line", System.StringComparison.OrdinalIgnoreCase);
			if (line) rest = rest.Substring(0, rest.Length - 5);
			if (rest == "")
			{
				world = node.transform.Find("PlaneParent/Plane").position;
				return true;
			}
			// IN always means the in-peg. Out-pegs are matched against PegName ignoring case, so
			// "out 1" finds "OUT 1".
			ConvoEditorPeg peg = rest.ToUpperInvariant() == "IN" ? node.inPeg : node.outPegs.FirstOrDefault(p => PegName(p).ToUpperInvariant() == rest.ToUpperInvariant());
			if (peg == null) return false;
			if (!line)
			{
				world = peg.transform.position;
				return true;
			}
			// A peg with no line, or a line with no segments, has no middle to report.
			if (peg.Line == null || peg.Line.lineSegments.Count == 0) return false;
			// The longest segment is taken to be the one whose CapsuleCollider is tallest, so each
			// segment's renderer object must carry a CapsuleCollider. Its transform position is
			// returned.
			LineRenderer longest = peg.Line.lineSegments.Select(s => s.lineRenderer).Where(r => r != null)
				.OrderByDescending(r => r.GetComponent<CapsuleCollider>().height).First();
			world = longest.transform.position;
			return true;
		}
	}
}
