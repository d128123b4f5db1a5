/*
 * Runs a wrapped action only when the bias outcome stored in PlayerPrefs under the bias name
 * matches the chosen state, and otherwise finishes at once. When blocking, Update keeps it
 * unfinished until the wrapped action reports finished.
 */
using UnityEngine;

public class GameActionCriticalBiasState : GameAction {

	public CriticalBias m_criticalBias;
	public CriticalBias.CriticalBiasStates m_stateToExecuteOn;
	public GameAction m_actionToExecute;

	void Start () {
	}

	void Update () {

		if (hasFinished)		
			return;
		
		if (blocking) {

			if (m_actionToExecute.IsFinished()) {
				hasFinished = true;
			}
		}
	}

	public override void Execute() {

		CriticalBias.CriticalBiasStates biasContextState;

		string biasContext = PlayerPrefs.GetString (m_criticalBias.m_name);

		// Any other stored text maps to NotEncountered.
		if (biasContext == "incorrect")
			biasContextState = CriticalBias.CriticalBiasStates.Incorrect;
		else if (biasContext == "correct")
			biasContextState = CriticalBias.CriticalBiasStates.Correct;
		else if (biasContext == "skipped")
			biasContextState = CriticalBias.CriticalBiasStates.Skipped;
		else
			biasContextState = CriticalBias.CriticalBiasStates.NotEncountered;

		if (biasContextState == m_stateToExecuteOn)
		{
			m_actionToExecute.Execute ();

			if (!blocking) {
				hasFinished = true;
			}
		}
		else
			hasFinished = true;

		hasExecuted = true;

		base.Execute ();
	}
}
