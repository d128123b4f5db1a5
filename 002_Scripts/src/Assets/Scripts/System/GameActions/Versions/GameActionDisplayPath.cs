/*
 * Points the player's VisualPath at a spawned character, or at a fixed object when no spawner is
 * set, or stops the path when toggled off, then finishes immediately.
 */
using UnityEngine;

public class GameActionDisplayPath : GameAction 
{
	public SpawnCharacter CharacterDestination;
	public GameObject Destination;
	public bool		TogglePathDisplay = true;

    public override void Execute()
	{
		if (TogglePathDisplay) {
			if (CharacterDestination) {
				Quest.playerCharacter.GetComponent<VisualPath> ().m_dest = CharacterDestination.getCharacter ().gameObject;
			} else {
				Quest.playerCharacter.GetComponent<VisualPath> ().m_dest = Destination;
			}
		} else {
			Quest.playerCharacter.GetComponent<VisualPath> ().StopPath ();
		}

		hasExecuted = true;
		hasFinished = true;

		base.Execute ();
	}
}
