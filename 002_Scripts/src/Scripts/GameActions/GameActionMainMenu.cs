using UnityEngine;

/** GameAction to return to the Main Menu, destroying any currently running game state. */
public class GameActionMainMenu : GameAction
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
     * Execute:
     * Returns to the Main Menu.
     ***/
    public override void Execute()
    {
        QuestManager.GoToMainMenu();
        hasExecuted = true;
        base.Execute();
    }
}
