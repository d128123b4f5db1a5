using UnityEngine;

public class GameActionSpawnPlayer : SpawnCharacter
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    override public void Execute()
    {
        Quest currentQuest = QuestManager.GetActiveQuest();
        currentQuest.SpawnPlayer(gameObject.transform);

        hasExecuted = true;
        hasFinished = true;
        base.Execute();
    }
}
