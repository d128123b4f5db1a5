using BriveNex.UI;
using SVGImporter;
using System.Collections.Generic;
using UnityEngine;

public class InGameInventoryItemsUIController : UIController
{
    [SerializeField]
    private GameObject _inventoryItemPrefab = null;

    [SerializeField]
    private CanvasGroup _inventoryCanvas = null;

    private static InGameInventoryItemsUIController _instance;

    private Dictionary<string, InventoryItem> _inventoryItems;

    public static InGameInventoryItemsUIController Instance => _instance;

    public override void Init(UIManager manager, UICanvas canvas)
    {
        base.Init(manager, canvas);

        _instance = this;
        _inventoryItems = new Dictionary<string, InventoryItem>();
    }

    public void AddItem(string itemTag, SVGAsset icon)
    {
        // If item not currently in inventory then add
        if (!_inventoryItems.ContainsKey(itemTag))
        {
            // Create In game item object from prefab - GameObject parent is _container.
            var itemObject = Instantiate(_inventoryItemPrefab);
            itemObject.transform.SetParent(_container.transform);

            var inventoryItem = itemObject.GetComponent<InventoryItem>();

            // Set the icon for the item.
            inventoryItem.SetIcon(icon);
            inventoryItem.PlayAddedAnimation();

            _inventoryItems.Add(itemTag, inventoryItem);
        }
    }

    public void AddItem(string itemTag, Sprite icon)
    {
        // If item not currently in inventory then add
        if (!_inventoryItems.ContainsKey(itemTag))
        {
            // Create In game item object from prefab - GameObject parent is _container.
            var itemObject = Instantiate(_inventoryItemPrefab);
            itemObject.transform.SetParent(_container.transform);

            var inventoryItem = itemObject.GetComponent<InventoryItem>();

            // Set the icon for the item.
            inventoryItem.SetIcon(icon);
            inventoryItem.PlayAddedAnimation();

            _inventoryItems.Add(itemTag, inventoryItem);
        }
    }

    public void RemoveItem(string itemTag)
    {
        // If item currently in inventory then remove - otherwise do nothing.
        if (_inventoryItems.ContainsKey(itemTag))
        {
            var inventoryItem = _inventoryItems[itemTag];

            _inventoryItems.Remove(itemTag);
            Destroy(inventoryItem.gameObject);
        }
    }

    public void Clear()
    {
        List<string> keys = new List<string>(_inventoryItems.Keys);

        foreach (string key in keys)
        {
            RemoveItem(key);
        }
    }

    public void ShowInventory()
    {
        _inventoryCanvas.alpha = 1.0f;
    }

    public void HideInventory()
    {
        _inventoryCanvas.alpha = 0.0f;
    }
}
