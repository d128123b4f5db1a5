/*
 * Turns a spawned character to face the player, and marks the action finished once that character
 * has stopped turning.
 */
using UnityEngine;

public class GameActionLookAtPlayer : GameAction
{
    public SpawnCharacter characterToTurnSpawnGameAction;

    private GameObject characterToTurnGameObject;

    	// Use this for initialization
    private void Start ()
    {
        
    }

    void Update ()
    {
    }

    private void LateUpdate()
    {
        // Completion is checked every frame after Update. It needs a found character and
        // hasExecuted set, and waits until IsTurning reports false.
        if(characterToTurnGameObject && hasExecuted && !characterToTurnGameObject.GetComponent<Character>().IsTurning())
        {
            hasFinished = true;           
        }
    }

    public override void Execute()
    {
        Character character = characterToTurnSpawnGameAction.getCharacter();
        // With no character, the error is logged and the method returns before turning anyone or
        // calling base.Execute.
        if (character == null)
        {
            Debug.LogError("GameActionLookAt - " + gameObject.name + ": Unable to find character from spawner" + characterToTurnSpawnGameAction.name.ToUpper() + " in current scene.");
            return;
        }

        characterToTurnGameObject = character.gameObject;
        characterToTurnGameObject.GetComponent<Character>().LookAtPlayer();
        hasExecuted = false;
        base.Execute();
    }
}
