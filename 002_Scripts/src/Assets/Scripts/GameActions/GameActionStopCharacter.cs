/*
 * Halts the player, or the character from a spawner, by cancelling its navigation and setting it
 * Idle, then marks the action executed and finished.
 */
using UnityEngine;

public class GameActionStopCharacter : GameAction
{
    public SpawnCharacter characterSpawner;
    public bool targetIsPlayer;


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
        hasFinished = false;

        Character spawnedChar;
        if (targetIsPlayer)
        {
            spawnedChar = Quest.playerCharacter.gameObject.GetComponent<Character>();
        }
        else
        {
            spawnedChar = characterSpawner.getCharacter();
        }


        // On null this logs and returns with hasFinished false and hasExecuted unset, so
        // base.Execute is not called.
        if (spawnedChar == null)
        {
            Debug.LogError("GameActionMoveCharacter -- " + this.name + " --  Unable to get character info from 'characterPrefab'");
            return;
        }

        if (spawnedChar != null)
        {
            // Navigation is stopped before the Idle state is set.
            spawnedChar.StopNavigation();
            spawnedChar.SetCharacterState(CharacterState.Idle);
        }
        else if (targetIsPlayer == true)
        {
            Debug.LogError("GameActionMoveCharacter -- Unable to find Player Character in this scene.");
        }
        else
        {
            Debug.LogError("GameActionMoveCharacter -- Unable to find character from spawner " + characterSpawner.name + " in this scene.");
        }

        hasExecuted = true;
        hasFinished = true;

        base.Execute();
    }

}
