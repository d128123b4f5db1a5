// The start: a sample chapter's level, laid out as a level designer lays one out in the editor: the ground, the
// camera that follows the player, the world click manager, the in-game UI, the level load actions (fade in, spawn the
// player and the NPC, unlock the first objective), the objectives' actions, an interactable item, and the intro chains
// of the chapter's facilitator-guide bias events.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace Host
{
	public static class Level
	{
		public static void Build(int chapter)
		{
			Content.Chapter content = Content.Chapters[chapter];
			Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 12, -12);
			camera.transform.LookAt(Vector3.zero);
			camera.gameObject.AddComponent<PlayerCameraController>();
			camera.gameObject.AddComponent<SmartFade>();
			new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			InGame.Canvas();

			BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
			ground.size = new Vector3(40, 1, 40);
			ground.transform.position = new Vector3(0, -0.5f, 0);
			WorldSpaceClickManager clicks = new GameObject("World Click Manager").AddComponent<WorldSpaceClickManager>();
			Host.Build.Set(clicks, "_camera", camera);
			Host.Build.Set(clicks, "_layerMask", (LayerMask)~(1 << LayerMask.NameToLayer("Ignore Raycast")));
			clicks.gameObject.AddComponent<MouseController>();

			Transform actions = new GameObject("Actions").transform;
			LevelLoadActions load = new GameObject("Level Load Actions").AddComponent<LevelLoadActions>();
			GameActionFadeScreen fadeIn = Host.Build.Add<GameActionFadeScreen>(actions, "Fade In");
			fadeIn.m_fadeType = GameActionFadeScreen.FadeType.FadeFromBlack;
			GameActionSpawnPlayer spawnPlayer = Host.Build.Add<GameActionSpawnPlayer>(actions, "Player Spawn");
			spawnPlayer.transform.position = new Vector3(0, 0, -6);
			GameActionSpawnNPC spawnNpc = Host.Build.Add<GameActionSpawnNPC>(actions, content.npc + " Spawn");
			spawnNpc.transform.position = new Vector3(6, 0, 4);
			spawnNpc.transform.rotation = Quaternion.Euler(0, 180, 0);
			spawnNpc.characterPrefab = Content.Npc(content.npc);
			spawnNpc.interactionTriggerPrefab = Content.InteractionRegion();
			spawnNpc.isImportantForQuest = true;
			spawnNpc.m_conversationResource = Content.Conversation(content.level.Replace(" ", ""), content.npc + "Intro");
			if (chapter == 1)
			{
				spawnNpc.m_conversationResource.m_conversationNodeIDs.Add(0);
				spawnNpc.m_conversationResource.m_audioFiles.Add(Host.Build.Clip(content.npc + " Line 1", 2f));
			}
			GameActionPlayMusic music = Host.Build.Add<GameActionPlayMusic>(actions, "Level Music");
			music.musicClip = Host.Build.Clip(content.level + " Music", 90f);
			music.loop = true;
			GameActionUnlockObjective unlock = Host.Build.Add<GameActionUnlockObjective>(actions, "Unlock " + content.objective);
			unlock.toUnlockName = content.objective;
			GameActionEnableAlmanacButton menus = Host.Build.Add<GameActionEnableAlmanacButton>(actions, "Enable Almanac Button");
			menus.m_enable = true;
			load.defaultActions.AddRange(new GameAction[] { fadeIn, music, spawnPlayer, spawnNpc, menus });
			load.questActions.Add(new QuestLevelLoadActions { questName = content.questName, actions = new List<GameAction> { unlock }, objectsToKeepActive = new List<GameObject>() });

			// The objective's marker shows while it is open; completing it saves the game.
			ObjectiveActions objectiveActions = Host.Build.Add<ObjectiveActions>(actions, content.objective + " Actions");
			objectiveActions.objectiveName = content.objective;
			GameObject marker = Host.Build.Prop("Marker: " + content.objective, false);
			GameActionSetActiveRecursively showMarker = Host.Build.Add<GameActionSetActiveRecursively>(actions, "Show Marker");
			showMarker.m_parentObject = marker;
			showMarker.m_active = true;
			GameActionSetActiveRecursively hideMarker = Host.Build.Add<GameActionSetActiveRecursively>(actions, "Hide Marker");
			hideMarker.m_parentObject = marker;
			objectiveActions.unlockActions.Add(showMarker);
			objectiveActions.completedActions.Add(hideMarker);
			objectiveActions.completedActions.Add(Host.Build.Add<GameActionSaveGame>(actions, "Save Game"));
			string itemObjective = content.objective;
			if (content.readObjective != null)
			{
				itemObjective = content.readObjective;
				GameActionUnlockObjective unlockRead = Host.Build.Add<GameActionUnlockObjective>(actions, "Unlock " + itemObjective);
				unlockRead.toUnlockName = itemObjective;
				objectiveActions.completedActions.Add(unlockRead);
			}

			// The item: reading it completes the chapter's last objective (talking to the NPC completes the first, where there are
			// two); the option shows while that objective is open.
			GameObject item = new GameObject(content.item);
			item.transform.position = new Vector3(-6, 0, 2);
			item.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
			InteractableItem interactable = item.AddComponent<InteractableItem>();
			interactable.m_interactableItemName = content.item;
			BoxCollider region = Host.Build.Add<BoxCollider>(item.transform, "Interaction Region");
			region.isTrigger = true;
			region.size = new Vector3(3, 2, 3);
			region.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
			interactable.m_interactableItemOptions.Add(new InteractableItemOption { m_buttonText = "Read it", m_buttonAction = () => Messenger<string>.Broadcast(QuestObjective.COMPLETE_OBJECTIVE, itemObjective),
				DisplayOption = () => QuestManager.GetActiveQuest().GetObjectiveState(itemObjective) == ObjectiveState.Started });
			interactable.m_interactableItemOptions.Add(new InteractableItemOption { m_buttonText = "Leave it" });

			for (int i = 0; i < Content.BiasEvents.Length; i++)
			{
				if (int.Parse(Content.BiasEvents[i][0]) != chapter) continue;
				GameObject briefing = Host.Build.Prop("Briefing: " + Content.BiasEvents[i][1], false);
				GameActionChainActions intro = new GameObject(Content.IntroName(i)).AddComponent<GameActionChainActions>();
				GameActionSetActiveRecursively show = Host.Build.Add<GameActionSetActiveRecursively>(intro.transform, "Show Briefing");
				show.m_parentObject = briefing;
				show.m_active = true;
				intro.toExecute.Add(show);
			}

			// While the first chapter's file is to be read (unlocked by talking to Dana, when the player is there), the path to
			// the item shows if the pathfinder option is on.
			if (content.readObjective != null)
			{
				ObjectiveActions itemActions = Host.Build.Add<ObjectiveActions>(actions, itemObjective + " Actions");
				itemActions.objectiveName = itemObjective;
				GameActionDisplayPath showPath = Host.Build.Add<GameActionDisplayPath>(actions, "Show Path To " + content.item);
				showPath.Destination = item;
				GameActionDisplayPath hidePath = Host.Build.Add<GameActionDisplayPath>(actions, "Hide Path");
				hidePath.TogglePathDisplay = false;
				itemActions.unlockActions.Add(showPath);
				itemActions.completedActions.Add(hidePath);
			}
			Talk.AddToLevel(chapter);
			LevelEvents.Build(chapter, actions);
			Tools.LevelDesign(chapter, actions);
		}
	}
}
