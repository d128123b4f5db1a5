// The start: what the designers add to scenes for their tools. The quest checker on "Main Game" (Host -- QuestChecker);
// in each sample level, the objectives' actions tagged "Quest" (which the quest checker reports), the DevTools object
// holding the chapter's quest (a level started directly from the editor goes through "Main Game" and back with that
// quest begun), and the scene-view gizmos on the level's game actions, with a few placed design actions that show them.
using System.Linq;
using UnityEngine;

namespace Host
{
	public static class Tools
	{
		public const string QuestCheckerScene = "QuestChecker";

		/// <summary>The quest checker as a designer adds it to "Main Game", first in the hierarchy (it reads a level in the
		/// frame after it asked QuestManager to load it): the quests, and the levels it goes through.</summary>
		public static void QuestChecker()
		{
			QuestChecker checker = new GameObject("Quest Checker").AddComponent<QuestChecker>();
			checker.questPrefabs = Content.QuestPrefabs.Select(q => q.GetComponent<Quest>()).ToList();
			checker.scenes = Content.Chapters.Select(c => c.level).ToList();
		}

		/// <summary>A level's design objects: the objective's actions, the DevTools and the gizmos.</summary>
		public static void LevelDesign(int chapter, Transform actions)
		{
			Content.Chapter content = Content.Chapters[chapter];

			// The objectives' actions, tagged "Quest" as the quest checker finds them.
			foreach (ObjectiveActions objective in actions.GetComponentsInChildren<ObjectiveActions>())
				objective.tag = "Quest";

			// The DevTools with the chapter's quest, as "Set Quest" in the inspector leaves it: the quest is its child.
			var devTools = new GameObject("DevTools");
			GameObject quest = Object.Instantiate(Content.QuestPrefabs[chapter], devTools.transform);
			quest.name = quest.GetComponent<Quest>().questName;
			devTools.AddComponent<DevTools>().m_questPrefab = Content.QuestPrefabs[chapter];

			// Gizmos: the spawn points and the item, and placed design actions off the walked paths.
			foreach (SpawnCharacter spawn in actions.GetComponentsInChildren<SpawnCharacter>())
				spawn.gameObject.AddComponent<GameActionSpawnPointGizmo>();
			GameObject.Find(content.item).AddComponent<GameActionExaminableObjectGizmo>();
			BoxCollider trigger = Region(actions, "Doorway Trigger", new Vector3(15f, 1.5f, -15f));
			trigger.gameObject.AddComponent<GameActionOnTriggerEnter>();
			trigger.gameObject.AddComponent<GameActionTriggerGizmo>();
			Region(actions, "Bias Alert", new Vector3(-15f, 1.5f, -15f)).gameObject.AddComponent<GameActionBiasAlertGizmo>();
			GameActionTeleportCharacter teleport = Build.Add<GameActionTeleportCharacter>(actions, "Teleport Player");
			teleport.m_IsPlayer = true;
			teleport.transform.position = new Vector3(0f, 0f, 15f);
			teleport.gameObject.AddComponent<GameActionTeleportCharacterGizmo>();
			GameActionMoveCharacter move = Build.Add<GameActionMoveCharacter>(actions, "Move " + content.npc);
			move.transform.position = new Vector3(10f, 0f, 10f);
			move.gameObject.AddComponent<GameActionMoveCharacterGizmo>();
			GameActionSpawnItem item = Build.Add<GameActionSpawnItem>(actions, "Spawn Badge");
			item.itemToSpawn = Resources.Load("Items/Badge");
			item.transform.position = new Vector3(-10f, 0f, 10f);
			item.gameObject.AddComponent<GameActionSpawnItemGizmo>();
		}

		static BoxCollider Region(Transform actions, string name, Vector3 position)
		{
			BoxCollider region = Build.Add<BoxCollider>(actions, name);
			region.isTrigger = true;
			region.size = new Vector3(4f, 2f, 2f);
			region.transform.position = position;
			region.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
			return region;
		}
	}
}
