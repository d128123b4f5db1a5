using System.Collections.Generic;
using UnityEngine;

/** GameAction handling behavior during a box trigger execution. */
public class GameActionOnTriggerStay : GameAction
{
	/// <summary>
	/// Children are continuous actions, since Execute may run on many consecutive physics steps.
	/// </summary>
	public List<GameActionContinuous> toExecute;

	public int MaxActivations;
	public float ActivationDelay;
	public bool playerOnly;

	public bool m_startDisabled;

	private float m_triggeredTime;
	private int m_numActivations;
	private BoxCollider m_boxCollider;

	// Use this for initialization
	void Start ()
	{
		m_boxCollider = GetComponent<BoxCollider> ();
		if(m_startDisabled)
		{
			m_boxCollider.isTrigger = false;
		}

		m_numActivations = 0;
		m_triggeredTime = 0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		//if game is loading, turned off, or if boxCollider is disabled as a trigger, do nothing
		if(!m_boxCollider.isTrigger)
		{
			return;
		}

        //check here to deactivate collider boxTrigger
        if (MaxActivations > 0 && m_numActivations >= MaxActivations)
        {
			m_boxCollider.isTrigger = false;
        }

		if(ActivationDelay > 0 && m_triggeredTime != 0f)
		{
			if(Time.time - m_triggeredTime >= ActivationDelay)
			{
				m_triggeredTime = 0f;
			}
		}
	}

	/// <summary>
	/// hasFinished is never set here.
	/// </summary>
	public override void Execute()
	{
		foreach(GameActionContinuous continuousAction in toExecute)
		{
			continuousAction.Execute();
		}

		m_numActivations++;
		m_triggeredTime = Time.time;

		hasExecuted = true;
		base.Execute();
    }

    /**
     * OnTriggerStay 
     * If playerOnly and no player present or the staying object is not Player  
     * or if there is ActivationDelay and triggerTime is set, then return awaiting
     * another OnTriggerStay event.  Otherwise execute the trigger to continue.
     ***/
    public void OnTriggerStay(Collider objectColliderStayingInTrigger)
	{
		if(playerOnly)
		{
			GameObject objectStayingInTrigger = objectColliderStayingInTrigger.gameObject;
			if(!Quest.playerCharacter || objectStayingInTrigger != Quest.playerCharacter.gameObject)
			{
				return;
			}
		}
		
		// OnTriggerStay fires every physics step while inside. With no ActivationDelay, each step
		// executes and counts, so MaxActivations limits steps, not visits.
		if(ActivationDelay > 0 && m_triggeredTime != 0f)
		{
			return;
		}

		Execute();
	}	
}
