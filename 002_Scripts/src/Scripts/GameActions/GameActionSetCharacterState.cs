using UnityEngine;

/** GameAction to set a Character's state. */
public class GameActionSetCharacterState : GameAction
{
	public CharacterState m_state;
    public SpawnCharacter m_characterSpawner;

    // Use this for initialization
    void Start () 
	{
		if(m_characterSpawner == null)
        {
            Debug.LogError("No character spawner has been set on GameAction " + name + ", deactivating this GameAction");
            gameObject.SetActive(false);
        }
	}

    /**
     * Execute: Sets the character to the wanted state.
     ***/
    public override void Execute()
    {
        Character character = m_characterSpawner.getCharacter();
        if(character)
        {
            character.SetCharacterState(m_state);
        }

        hasExecuted = true;
        hasFinished = true;
        base.Execute();
    }
}
