/*
 * Tracks held items as ItemManager IDs, ignores duplicates, and mirrors every add, remove and
 * clear to the inventory HUD when one exists. On each scene load it replays the held items into
 * the new level's HUD.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/** The player's inventory: the IDs of the items held. It keeps the inventory HUD in step. */
public class InventoryManager : MonoBehaviour
{
	/// <summary>
	/// The first instance to wake becomes the singleton. Later instances neither replace it nor
	/// subscribe to scene loads.
	/// </summary>
	public static InventoryManager m_singleton = null;

	/// <summary>
	/// Each ID is an item's position in Resources/Items.
	/// </summary>
	public List<int> m_inventory = new List<int>();

	void Awake()
	{
		if (m_singleton == null)
		{
			m_singleton = this;
			SceneManager.sceneLoaded += OnLevelLoaded;
		}
	}

	void OnDestroy()
	{
		if (m_singleton == this)
		{
			m_singleton = null;
			SceneManager.sceneLoaded -= OnLevelLoaded;
		}
	}

	// A level's inventory HUD starts empty: it shows the items held on arriving (a checkpoint's, a bias event's, the last level's).
	void OnLevelLoaded(Scene scene, LoadSceneMode mode)
	{
		if (InGameInventoryItemsUIController.Instance == null)
		{
			return;
		}

		foreach (int itemID in m_inventory)
		{
			Item item = ItemManager.GetItemByID(itemID);
			InGameInventoryItemsUIController.Instance.AddItem(item.m_name, item.m_icon);
		}
	}

	public void AddToInventory(int itemID)
	{
		Item item = ItemManager.GetItemByID(itemID);
		if (item == null)
		{
			Debug.LogError("InventoryManager::AddToInventory -- No item has ID " + itemID);
			return;
		}

		// Each ID is added at most once.
		if (m_inventory.Contains(itemID))
		{
			return;
		}

		m_inventory.Add(itemID);
		if (InGameInventoryItemsUIController.Instance != null)
		{
			InGameInventoryItemsUIController.Instance.AddItem(item.m_name, item.m_icon);
		}
	}

	public void AddToInventory(string itemName)
	{
		int itemID = GetItemID(itemName);
		// IndexOf returns -1 for a name that is not in the database.
		if (itemID == -1)
		{
			Debug.LogError("InventoryManager::AddToInventory -- No item is named " + itemName);
			return;
		}

		AddToInventory(itemID);
	}

	public void RemoveFromInventory(string itemName)
	{
		// An unknown name gives -1, which is never held, so nothing changes.
		if (!m_inventory.Remove(GetItemID(itemName)))
		{
			return;
		}

		if (InGameInventoryItemsUIController.Instance != null)
		{
			InGameInventoryItemsUIController.Instance.RemoveItem(itemName);
		}
	}

	public bool HasItem(string itemName)
	{
		return m_inventory.Contains(GetItemID(itemName));
	}

	/// <summary>
	/// Being static, it clears the HUD even when no instance exists.
	/// </summary>
	public static void ClearInventory()
	{
		if (m_singleton != null)
		{
			m_singleton.m_inventory.Clear();
		}

		if (InGameInventoryItemsUIController.Instance != null)
		{
			InGameInventoryItemsUIController.Instance.Clear();
		}
	}

	private static int GetItemID(string itemName)
	{
		// For example, with the items Badge and Notebook, the name "Notebook" gives the ID 1.
		string[] itemNames = new string[ItemManager.GetItemCount(true)];
		ItemManager.GetInventoryItemNames(ref itemNames);
		return System.Array.IndexOf(itemNames, itemName);
	}
}
