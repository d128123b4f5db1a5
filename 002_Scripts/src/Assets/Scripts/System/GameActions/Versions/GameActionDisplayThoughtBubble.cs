using UnityEngine;

public class GameActionDisplayThoughtBubble : GameAction 
{
	public string[] textToDisplay;

	void Update () 
	{
	}

	public override void Execute()
	{
		Quest.playerCharacter.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent> ().isStopped = true;
		Quest.playerCharacter.SetCharacterState (CharacterState.Idle);
		// Just use the normal dialogue controls to set up the dialogue, though a separate display controller is used for the dialogue
        InGameConversationInternalDialogueController.Instnace.OpenDialog(textToDisplay, OnThoughtFinished);

		hasFinished = false;
		hasExecuted = true;

		base.Execute ();
	}

	public override void Stop ()
	{
		InGameConversationInternalDialogueController.Instnace.Close ();
		base.Stop ();
	}

	void OnThoughtFinished()
	{
		hasFinished = true;
	}		
}
