using System.Collections.Generic;
using UnityEngine;

/** GameAction handling behavior after exiting a box trigger */
public class GameActionOnTriggerExit : GameAction
{
	public List<GameAction> toExecute;

	public int MaxActivations;
	public float ActivationDelay;
	public bool playerOnly;

	public bool m_startDisabled;

	private int m_numActivations;
	private bool m_loaded;
	private float m_triggeredTime;
	private BoxCollider m_boxCollider;

	// Use this for initialization
	void Start ()
	{
		// With m_startDisabled, OnTriggerExit cannot fire until isTrigger is turned back on
		// elsewhere.
		m_boxCollider = GetComponent<BoxCollider> ();
		if(m_startDisabled)
		{
			m_boxCollider.isTrigger = false;
		}

		m_numActivations = 0;
		m_triggeredTime = 0f;
	}

	/** 
	 * Update 
	 * condition for MaxActivation
	 ***/
	void Update()
	{
		//if game is loading, turned off, or if boxCollider is disabled as a trigger and its actions have finished, do nothing
		if(!m_boxCollider.isTrigger && hasFinished)
		{
			return;
		}

		// The saved exit count loads once, on the first Update, keyed by name plus position. It is
		// kept separate from the enter count by TriggerExitCount.
		if(!m_loaded)
		{
			m_loaded = true;
			if(StateManager.m_singleton)
			{
				//load stored information concerning numActivations
				int val = StateManager.GetTriggerState (StateManagerSaveStates.TriggerExitCount, 
					gameObject.name + gameObject.transform.position.ToString());
				
				if(val != -1)
				{
					m_numActivations = val;
				}
			}
		}

		/*----------check what, if any, child actions have been finished----------*/
		//wait until actions are either blocking and have finished, or set flag to finished only once
		//every action has been finished
		if(!hasFinished)
		{
			bool allFinished = true;
			foreach(GameAction gameAction in toExecute)
			{
				allFinished &= gameAction.IsFinished();
			}
			hasFinished = allFinished;
		}		

		//check here to deactivate collider boxTrigger
		if(MaxActivations > 0 && m_numActivations >= MaxActivations)
		{
			m_boxCollider.isTrigger = false;
		}

		// Cooldown example: a delay of 1.5 triggered at 4.0 accepts exits again from 5.5.
		if(ActivationDelay > 0 && m_triggeredTime != 0f)
		{
			if(Time.time - m_triggeredTime >= ActivationDelay)
			{
				m_triggeredTime = 0f;
			}
		}
	}

	/**
     * Execute 
     * Set hasExecuted and hasFinished, increment numActivations, foreach actions to execute
     * set m_triggertime, save trigger state by game object name and position.
     ***/
	public override void Execute()
	{
		// Exits are ignored while the previous run's actions are unfinished.
		if(hasExecuted && !hasFinished)
		{
			return;
		}
		hasExecuted = false;
		hasFinished = false;

		// A blocking enter action on the same object that is still running is stopped first, so
		// its actions do not overlap the exit actions.
		GameActionOnTriggerEnter onTriggerEnterAction = gameObject.GetComponent<GameActionOnTriggerEnter>();
		
		if(onTriggerEnterAction && onTriggerEnterAction.HasExecuted() && !onTriggerEnterAction.IsFinished() && onTriggerEnterAction.blocking)
		{
            onTriggerEnterAction.Stop();
		}

		foreach(GameAction gameAction in toExecute)
		{
			gameAction.Execute();
		}

		m_numActivations++;
		m_triggeredTime = Time.time;

        StateManager.SetTriggerState(StateManagerSaveStates.TriggerExitCount, 
            gameObject.name + gameObject.transform.position.ToString(), m_numActivations);
        // base.Execute runs last, after the children start and the count is saved.
        base.Execute();
    }
    
    /**
     * OnTriggerExit 
     * If playerOnly is enforced and no player is present or the exiting object is not the Player
     * or if there is ActivationDelay and triggerTime is set, then return awaiting
     * another OnTriggerExit event.  Otherwise execute the trigger to continue.
     ***/
    public void OnTriggerExit(Collider objectColliderExitingTrigger)
	{
        if(playerOnly)
        {
			GameObject objectExitingTrigger = objectColliderExitingTrigger.gameObject;
			if(!Quest.playerCharacter || objectExitingTrigger != Quest.playerCharacter.gameObject)
			{
				return;
			}
		}
		
		if(ActivationDelay > 0 && m_triggeredTime != 0f)
		{
			return;
		}

		Execute();
	}	
}
