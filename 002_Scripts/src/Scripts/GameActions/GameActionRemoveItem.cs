using UnityEngine;

/** GameAction to remove an item from the player's inventory.  */
public class GameActionRemoveItem : GameAction
{
    public Item m_itemPrefab;

    // Use this for initialization
    void Start () 
	{
        if (!m_itemPrefab)
        {
            Debug.LogError("GameActionRemoveItem named " + name + " does not have an Item Prefab set! This GameAction will not run.");
            enabled = false;
            return;
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /**
     * Execute: Removes the Item from the player's inventory.
     ***/
    public override void Execute()
    {
        InventoryManager.m_singleton.RemoveFromInventory(m_itemPrefab.m_name);
        hasExecuted = true;
        hasFinished = true;

        base.Execute();
    }
}
