using System;
using UnityEngine;

/// <summary>
/// Uses similar logic as GameActionFaceObject, but uses the CharacterRotation script, which has a customizable
/// turn speed.
/// </summary>
public class GameActionLookAtObject : GameAction 
{
	public bool playerIsTurning;
	public SpawnCharacter characterToTurnSpawnGameAction;
	public GameObject objectToLookAtGameObject;
	public bool targetIsPlayer;

	private Character m_characterToTurn;

	void Start () 
	{
		// Check if all the required parameters are set.
        if (objectToLookAtGameObject == null && !this.targetIsPlayer)
        {
            Debug.LogError("GameActionLookAt - " + this.gameObject.name + ": ObjectToLookAtGameObject is null and cannot be found. This can be set in the Editor.");
            return;
        }
	}
	
	void Update () 
	{
	
	}

	void LateUpdate() {
        if (this.m_characterToTurn && hasExecuted && !this.m_characterToTurn.IsTurning())
        {
            hasFinished = true;
        }
	}

    public override void Execute() 
	{

        // Determine which character is turning.
        if (this.playerIsTurning)
        {
            m_characterToTurn = Quest.playerCharacter;
        }
		// The character to turn will be a NPC.
		else 
		{
			m_characterToTurn = this.characterToTurnSpawnGameAction.getCharacter();
			
			if (m_characterToTurn == null)
			{
				Debug.LogError("GameActionLookAt - " + this.gameObject.name + ": Unable to find character instance from " + this.characterToTurnSpawnGameAction.name.ToUpper() + " in current scene.");
				return;
			}
		}

		// Target Player when talking with us
        if (targetIsPlayer)
        {
            objectToLookAtGameObject = Quest.playerCharacter.gameObject;

			if (objectToLookAtGameObject) {
				Debug.LogWarning ("Use GameActionFaceObject if player input isn't disabled");
			}else
			{
				Debug.LogError("GameActionLookAt - " + this.gameObject.name + ": Unable to find player in current scene");
				return;
			}
        }

        // Turn to object.
        m_characterToTurn.LookAtObject(objectToLookAtGameObject);

        hasExecuted = true;
        base.Execute();
    }
}
