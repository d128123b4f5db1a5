/*
 * Conversation node for a boss battle in which the player chooses an item or a bias. The selection
 * is stored through SelectItem and cleared by DeselectItem. IsCorrectItem then checks it against
 * m_item or m_bias, depending on the battle type.
 */
using UnityEngine;

public class BossNode : ConversationNode
{
    public string m_dialogue = "Select Item";
    public string m_item;
    public string m_bias;
    private string m_selectedItem = "None";
    private bool m_itemSelected = false;
    public BossBattleType m_bossNodeType;

    /// <summary>
    /// The character argument is ignored; the result only says whether the inventory holds m_item.
    /// </summary>
    public bool CheckAction(GameObject character)
    {
        return InventoryManager.m_singleton.HasItem(m_item);
    }

    public bool IsItemSelected()
    {
        return m_itemSelected;
    }

    /// <summary>
    /// Item battles need the selection to equal m_item and be held. A match removes the item from
    /// the inventory, so a second call with the same selection returns false once the item is gone.
    /// Bias battles only compare the selection with m_bias, and any other type returns false.
    /// </summary>
    public bool IsCorrectItem()
    {
        if(m_bossNodeType == BossBattleType.Item)
        {
            if (InventoryManager.m_singleton.HasItem(m_selectedItem) && m_item == m_selectedItem)
            {
                InventoryManager.m_singleton.RemoveFromInventory(m_selectedItem);
                return true;
            }
        }
        else if ( m_bossNodeType == BossBattleType.Bias)
        {
            if (m_bias == m_selectedItem)
            {
                return true;
            }
        }
        return false;
    }

    public string GetSelectedItem()
    {
        return m_selectedItem;
    }

    public void SelectItem (string name)
    {
        m_selectedItem = name;
        m_itemSelected = true;
    }

    public void DeselectItem()
    {
        m_itemSelected = false;
        // Clears to an empty string rather than to the initial "None".
        m_selectedItem = "";
    }
}
