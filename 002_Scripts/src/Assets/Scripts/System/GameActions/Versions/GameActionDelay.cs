using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Runs every action in toExecute once secondsToWait has passed since Execute. The delay is only
/// finished when all of those actions report finished.
/// </summary>
public class GameActionDelay : GameAction {

    public List<GameAction> toExecute = null;
    public double secondsToWait = 0.0f;
    public bool disableInput = false;

    private double m_startTime;
    private bool m_inputPreviouslyDisabled;
    private bool m_actionsExecuted;

    // Use this for initialization
    void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		
		if (hasExecuted && !hasFinished) {

			if (!m_actionsExecuted && (Time.time - m_startTime) > secondsToWait) {

				// Restore player input if input was disabled for this game aciton and input was not previously disabled.
				if (disableInput && !m_inputPreviouslyDisabled) {

					MouseController.EnablePlayerInput ();					
				}

                // Execute player actions
                foreach (GameAction ga in toExecute)
                {
                    ga.Execute();
                }

                // Set actions executed flag.
				m_actionsExecuted = true;
			}
		}

        // Check if the actions have finished executing
        if (hasExecuted && m_actionsExecuted && !hasFinished)
        {
            // This starts true and is ANDed with each action's state, so an empty toExecute
            // finishes on the same frame its actions run.
            hasFinished = true;
            foreach (GameAction ga in toExecute)
            {
                hasFinished &= ga.IsFinished();
            }
        }
    }

	public override void Execute() {

		// Record current time.
		m_startTime = Time.time;

		// Reset has finished flag.
		hasFinished = false;
		m_actionsExecuted = false;

		// Set has executed flag.
		hasExecuted = true;

		// The input state is captured before disabling it, so input is only re-enabled later if
		// this action is the one that turned it off.
		m_inputPreviouslyDisabled = MouseController.PlayerInputStatus ();

		// Disable mouse controller (player input)
		if (disableInput && !m_inputPreviouslyDisabled) {

			MouseController.DisablePlayerInput ();
		}

	
		base.Execute ();
	}


}
