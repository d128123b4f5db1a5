using System.Collections.Generic;
using UnityEngine;

/** GameAction that executes a different set of GameActions on the trigger's bool. */
public class GameActionOnTriggerEnter : GameAction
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

    void Awake()
    {
        // With m_startDisabled, the collider is not a trigger, so OnTriggerEnter never fires until
        // isTrigger is turned back on elsewhere.
        m_boxCollider = GetComponent<BoxCollider>();
        if (m_startDisabled)
        {
            m_boxCollider.isTrigger = false;
        }

        m_numActivations = 0;
        m_triggeredTime = 0f;
    }

    /**
     * Update: Updates the boxCollider is a trigger 
     * condition for MaxActivation.
     ***/
    void Update()
	{
		//if game is loading, turned off, or if boxCollider is disabled as a trigger and its actions have finished, do nothing
		if(!m_boxCollider.isTrigger && hasFinished)
		{
			return;
		}

		// The saved count is loaded once, on the first Update. The key is name plus position, so
		// two triggers sharing both share one count. A stored -1 keeps zero.
		if(!m_loaded)
        {
            m_loaded = true;
			if(StateManager.m_singleton)
			{
				//load stored information concerning numActivations
				int val = StateManager.GetTriggerState (StateManagerSaveStates.TriggerEnterCount, 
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
			// An empty toExecute list counts as finished at once.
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

		// A zero m_triggeredTime means no cooldown. For example, with a delay of 2 triggered at
		// 10.0, entries are accepted again from 12.0.
		if(ActivationDelay > 0 && m_triggeredTime != 0f)
		{
			if(Time.time - m_triggeredTime >= ActivationDelay)
			{
				m_triggeredTime = 0f;
			}
		}
	}

	/**
     * Execute: Begins execution of toExecute actions.
     ***/
	public override void Execute()
	{
        base.Execute();

        hasFinished = false;
        foreach (GameAction gameAction in toExecute)
        {
            gameAction.Execute();
        }

		m_triggeredTime = Time.time;

		m_numActivations++;

        // The count is saved on every activation, so the limit holds across loads.
        StateManager.SetTriggerState(StateManagerSaveStates.TriggerEnterCount, 
            gameObject.name + gameObject.transform.position.ToString(), m_numActivations);
	}

    /**
     * OnTriggerEnter: Executes GameActions if activation conditions pass.
     ***/
	public void OnTriggerEnter(Collider objectColliderEnteringTrigger)
	{
        if (playerOnly)
        {
            GameObject objectEnteringTrigger = objectColliderEnteringTrigger.gameObject;
            if(!Quest.playerCharacter || objectEnteringTrigger != Quest.playerCharacter.gameObject)
			{
				return;
			}
		}

		// Entries during the cooldown are dropped, not queued.
		if(ActivationDelay > 0 && m_triggeredTime != 0f)
		{
			return;
		}

		Execute();
	}    
}
