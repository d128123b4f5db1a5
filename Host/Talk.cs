// The start: what the sample chapters' conversations rely on besides their NPCs: the first chapter's second objective
// (Dana's conversation starts and finishes it), the quests' bias content (Biases), and in the Office the lobby. Reaching
// the lobby shows the offer letter if the quiz was answered right (GameActionCriticalBiasState) and plays a cutscene: a
// scripted event whose chain shows the letterbox, blocks the player's input and plays the cutscene conversation as
// bubbles over the speakers.
using UnityEngine;

namespace Host
{
	public static class Talk
	{
		public const string ReferencesObjective = "02_CheckTheReferences";

		public static void AddToQuest(GameObject go, Quest quest, Content.Chapter chapter)
		{
			Biases.Add(quest, chapter);
			if (chapter != Content.Chapters[0]) return;
			QuestObjective objective = Build.Add<QuestObjective>(go.transform, ReferencesObjective);
			objective.questName = "Check the references";
			objective.description = "Check the references";
			objective.optional = true;
			quest.objectives.Add(objective);
		}

		public static void AddToLevel(int chapter)
		{
			if (chapter != 0) return;
			GameObject letter = Build.Prop("Offer Letter", false);
			letter.transform.position = new Vector3(-8, 0, -10);

			GameObject lobby = Build.Child(new GameObject("Triggers").transform, "Lobby");
			lobby.transform.position = new Vector3(-8, 0, -8);
			lobby.layer = LayerMask.NameToLayer("Ignore Raycast");
			BoxCollider region = lobby.AddComponent<BoxCollider>();
			region.isTrigger = true;
			region.size = new Vector3(3, 2, 3);
			region.center = new Vector3(0, 1, 0);
			GameActionOnTriggerEnter enter = lobby.AddComponent<GameActionOnTriggerEnter>();
			enter.playerOnly = true;
			enter.MaxActivations = 1;

			GameActionSetActiveRecursively showLetter = Build.Add<GameActionSetActiveRecursively>(lobby.transform, "Show Offer Letter");
			showLetter.m_parentObject = letter;
			showLetter.m_active = true;
			GameActionCriticalBiasState quizRight = Build.Add<GameActionCriticalBiasState>(lobby.transform, "If The Quiz Was Right");
			quizRight.m_criticalBias = Content.QuestPrefabs[0].GetComponent<Quest>().m_criticalBiases[0];
			quizRight.m_stateToExecuteOn = CriticalBias.CriticalBiasStates.Correct;
			quizRight.m_actionToExecute = showLetter;

			GameActionScriptedEvent cutscene = Build.Add<GameActionScriptedEvent>(lobby.transform, "The Candidate Arrives");
			cutscene.m_conversationResource = Content.Conversation("Office", "LobbyCutscene");
			cutscene.eventActions = Build.Add<GameActionChainActions>(cutscene.transform, "Cutscene");
			GameActionShowCutsceneOverlay overlayOn = Build.Add<GameActionShowCutsceneOverlay>(cutscene.eventActions.transform, "Letterbox On");
			GameActionSetPlayerInput inputOff = Build.Add<GameActionSetPlayerInput>(cutscene.eventActions.transform, "Input Off");
			GameActionPlayScriptedEventConvo play = Build.Add<GameActionPlayScriptedEventConvo>(cutscene.eventActions.transform, "Play Conversation");
			play.blocking = true;
			play.m_timeBetweenNodes = 3f;
			play.m_speechBubblePrefab = EngineHost.Prefab("Cutscene Bubble Action", go =>
				go.AddComponent<GameActionDisplayCutsceneBubble>().cutsceneBubblePrefab = EngineHost.Prefab("Cutscene Bubble", bubble =>
				{
					Build.Add<TextMesh>(bubble.transform, "Text");
					Build.Add<MeshRenderer>(bubble.transform, "BubbleMiddle").transform.localScale = new Vector3(10, 1, 1);
				})).GetComponent<GameActionDisplayCutsceneBubble>();
			GameActionShowCutsceneOverlay overlayOff = Build.Add<GameActionShowCutsceneOverlay>(cutscene.eventActions.transform, "Letterbox Off");
			overlayOff.m_overlayBehavior = GameActionShowCutsceneOverlay.OverlayGameActionBehavior.HideOverlay;
			GameActionSetPlayerInput inputOn = Build.Add<GameActionSetPlayerInput>(cutscene.eventActions.transform, "Input On");
			inputOn.m_playerInputEnabled = true;
			cutscene.eventActions.toExecute.AddRange(new GameAction[] { overlayOn, inputOff, play, overlayOff, inputOn });

			enter.toExecute.AddRange(new GameAction[] { quizRight, cutscene });
		}
	}
}
