using UnityEngine;

/** GameAction to save the player's current state. */
public class GameActionSaveGame : GameAction
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    /**
     * Execute: Saves the active quest's checkpoint.
     ***/
    public override void Execute()
    {
        QuestManager.m_singleton.SaveActiveQuestCheckPoint();
        
        hasExecuted = true;
        hasFinished = true;
        base.Execute();
    }
}
