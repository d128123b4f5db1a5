using UnityEngine;

public class GameActionSpawnItem : GameAction
{
    public Object itemToSpawn;
    public GameObject interactionTriggerPrefab;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Looks the item up by the asset's name and finishes in the same call.
    /// </summary>
    override public void Execute()
    {
        ItemManager.GetItemByName(itemToSpawn.name);

        hasExecuted = true;
        hasFinished = true;
        base.Execute();
    }
}
