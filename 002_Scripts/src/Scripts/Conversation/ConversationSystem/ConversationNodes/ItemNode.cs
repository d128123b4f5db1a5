/*
 * Conversation node that gives the player an item or takes one away, by name, through the
 * inventory manager. It reports whether the action took place.
 */
using UnityEngine;

public class ItemNode : ConversationNode
{
    public string m_dialogue = "Select Item";
    public Actions m_action;
    public string m_actionName;

    /// <summary>
    /// Returns false for any action other than GiveItem or RemoveItem.
    /// </summary>
    public bool DoItemNodeAction()
    {
        //1. Check action state
        switch (m_action)
        {
            //a. If player is to recieve item
            case Actions.GiveItem:
                {
                    InventoryManager.m_singleton.AddToInventory(m_actionName);
                    // The notification is shown only outside the conversation editor. It shows the
                    // item's title looked up by name, not the raw action name.
                    if (ConversationEditor.EditorRunning == false)
                    {
                        string itemName = ItemManager.GetItemByName(m_actionName).m_title;
                        InGameNotificationUIController.Instance.DisplayNotification("Received: " + itemName, NotificationPosition.TOP_RIGHT);
                    }
                    // Giving always succeeds; no check is made that the item exists or is already
                    // held.
                    return true;
                }
            //b. If player is to give item
            case Actions.RemoveItem:
                {
                    // Removing succeeds only when the item is held. Otherwise the switch breaks
                    // and the method returns false with the inventory unchanged.
                    if (InventoryManager.m_singleton.HasItem(m_actionName))
                    {
                        InventoryManager.m_singleton.RemoveFromInventory(m_actionName);
                        if (ConversationEditor.EditorRunning == false)
                        {
                            string itemName = ItemManager.GetItemByName(m_actionName).m_title;
                            InGameNotificationUIController.Instance.DisplayNotification("Given: " + itemName, NotificationPosition.TOP_RIGHT);
                        }
                        return true;
                    }
                    break;
                }
        }
        return false;
    }
}
