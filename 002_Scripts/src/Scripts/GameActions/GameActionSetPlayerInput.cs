using UnityEngine;

/** GameAction to enable/disable the Player's ability to target/walk by clicked mouse position. */
public class GameActionSetPlayerInput : GameAction 
{
    public bool m_playerInputEnabled;

    // Use this for initialization
    void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

    public override void Execute()
    {
        if (m_playerInputEnabled)
        {
            MouseController.EnablePlayerInput();
        }
        else
        {
            MouseController.DisablePlayerInput();
        }

        hasExecuted = true;
        hasFinished = true;
        base.Execute();
    }
}
