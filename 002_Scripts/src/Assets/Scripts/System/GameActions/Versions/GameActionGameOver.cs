/*
 * Marks itself executed, then switches to the game over screen.
 */
using UnityEngine;

public class GameActionGameOver : GameAction
{
    public override void Execute() 
	{
		hasExecuted = true;
		QuestManager.GoToGameOverScreen ();
		
		base.Execute ();
	}
}
