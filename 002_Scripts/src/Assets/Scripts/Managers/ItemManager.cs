using UnityEngine;

/** The item database: every Item prefab in Resources/Items. An item's ID is its place in that folder. */
public static class ItemManager
{
	private const string ITEMS_PATH = "Items";

	private static Item[] Items
	{
		get { return Resources.LoadAll<Item>(ITEMS_PATH); }
	}

	public static Item GetItemByID(int itemID)
	{
		if (itemID < 0 || itemID >= Items.Length)
		{
			return null;
		}
		return Items[itemID];
	}

	public static Item GetItemByName(string itemName)
	{
		foreach (Item item in Items)
		{
			if (item.m_name == itemName)
			{
				return item;
			}
		}
		return null;
	}

	/** The number of items in the database; every item in it can be held in the inventory. */
	public static int GetItemCount(bool inventoryItems)
	{
		return Items.Length;
	}

	/** Fills the array with the names of the items, in ID order. */
	public static void GetInventoryItemNames(ref string[] itemNames)
	{
		for (int i = 0; i < itemNames.Length && i < Items.Length; ++i)
		{
			itemNames[i] = Items[i].m_name;
		}
	}

	/** Writes the IDs of the items in the inventory under keyPrefix + 0, 1, ..., and drops what a bigger inventory left after them. */
	public static void SaveInventoryItemStateInformation(string keyPrefix)
	{
		int i = 0;
		if (InventoryManager.m_singleton != null)
		{
			for (; i < InventoryManager.m_singleton.m_inventory.Count; ++i)
			{
				PlayerPrefs.SetInt(keyPrefix + i, InventoryManager.m_singleton.m_inventory[i]);
			}
		}

		while (PlayerPrefs.HasKey(keyPrefix + i))
		{
			PlayerPrefs.DeleteKey(keyPrefix + i);
			++i;
		}
	}
}
