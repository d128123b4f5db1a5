/*
 * Tests InventoryManager and ItemManager against three item prefabs registered as resources and a
 * one-objective chapter loaded on the persistent managers. World builds this each time, including
 * after Restart, because Restart clears the game's static fields and resets the engine. Item IDs
 * follow name order, so the tests use both IDs and names for the same items.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class InventoryTests : GameTest
	{
		// The item database (Resources/Items, IDs in name order: Badge 0, Key 1, Map 2), a chapter with one objective and its first level.
		GameObject World()
		{
			foreach (string name in new[] { "Badge", "Key", "Map" })
				EngineHost.RegisterResource("Items/" + name, EngineHost.Prefab(name, go =>
				{
					Item item = go.AddComponent<Item>();
					item.m_name = name;
					item.m_title = "The " + name;
				}));
			EngineHost.RegisterScene("Level1", () => { });
			GameObject chapter = EngineHost.Prefab("Chapter1", go =>
			{
				Quest quest = go.AddComponent<Quest>();
				quest.questName = "Chapter1";
				quest.startLevel = "Level1";
				var objective = new GameObject("FindTheMap");
				objective.transform.SetParent(go.transform);
				quest.objectives.Add(objective.AddComponent<QuestObjective>());
			});
			Managers(chapter);
			EngineHost.Step();
			return chapter;
		}

		[Fact]
		public void ItemsAddedByIdAndByNameAreHeldSavedAtTheCheckpointAndRestoredOnContinue()
		{
			World();
			QuestManager.NewGame();
			EngineHost.Step(3);
			InventoryManager inventory = InventoryManager.m_singleton;
			// ID 2 is Map, then Key is added twice. The restored list is { 2, 1 }, so the
			// duplicate Key is not held twice, and Map is first.
			inventory.AddToInventory(2);
			inventory.AddToInventory("Key");
			inventory.AddToInventory("Key");
			Assert.True(inventory.HasItem("Map"));
			Assert.True(inventory.HasItem("Key"));
			Assert.False(inventory.HasItem("Badge"));
			Assert.Equal("The Map", ItemManager.GetItemByID(inventory.m_inventory[0]).m_title);
			QuestManager.m_singleton.SaveActiveQuestCheckPoint();

			// The removal and the clear happen after the checkpoint, so they must not reach the
			// saved state that ResumeGame restores.
			inventory.RemoveFromInventory("Map");
			Assert.False(inventory.HasItem("Map"));
			InventoryManager.ClearInventory();
			Assert.Empty(inventory.m_inventory);

			Restart();
			World();
			QuestManager.ResumeGame();
			EngineHost.Step(3);
			Assert.Equal(new[] { 2, 1 }, InventoryManager.m_singleton.m_inventory);
			Assert.True(Errors.Count == 0, string.Join("\n", Errors));
		}

		[Fact]
		public void ASmallerInventorySavedLaterLeavesNoStaleItemsAndUnknownItemsAreRefused()
		{
			World();
			InventoryManager inventory = InventoryManager.m_singleton;
			inventory.AddToInventory("Badge");
			inventory.AddToInventory("Key");
			// The same prefix is saved twice: first with Badge and Key, then with Key alone.
			// Saved-0 ends up as 1 (Key), and the earlier Saved-1 key must be gone.
			ItemManager.SaveInventoryItemStateInformation("Saved-");
			inventory.RemoveFromInventory("Badge");
			ItemManager.SaveInventoryItemStateInformation("Saved-");
			Assert.Equal(1, PlayerPrefs.GetInt("Saved-0"));
			Assert.False(PlayerPrefs.HasKey("Saved-1"));

			// An unknown name and the unknown ID 7 are both refused, each logging one error, and
			// the inventory stays { 1 }.
			inventory.AddToInventory("Lamp");
			inventory.AddToInventory(7);
			Assert.Equal(new[] { 1 }, inventory.m_inventory);
			Assert.Equal(2, Errors.Count);
			Assert.Null(ItemManager.GetItemByID(7));
		}
	}
}
