/*
 * Stops a spawner's character from following: it clears followingCharacter and points its
 * NavMeshAgent at the character's current position.
 */
using UnityEngine;
using UnityEngine.AI;

public class GameActionStopFollowing : GameAction
{
    public SpawnCharacter characterSpawner;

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
        Character spawnedChar = characterSpawner.getCharacter();

        // With no character, the action returns without being marked executed or finished.
        if (spawnedChar == null)
        {
            Debug.LogError("Unable to get character info from character spawner");
            return;
        }

        spawnedChar.followingCharacter = null;
        spawnedChar.GetComponent<NavMeshAgent>().destination = spawnedChar.transform.position;

        hasExecuted = true;
        hasFinished = true;
        base.Execute();
    }
}
