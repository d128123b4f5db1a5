using UnityEngine;

public class GameActionToggleTrigger : GameAction
{
    public bool ignoreTime;
    public float inactiveDurationInSeconds;
    public GameObject triggerToBlock;
    public bool activateTrigger;

    float m_startTime;
    private BoxCollider m_boxCollider;

    // Use this for initialization
    void Awake()
    {
        m_boxCollider = triggerToBlock.GetComponent<BoxCollider>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!(hasExecuted == true && hasFinished == false && ignoreTime == false))
            return;

        if ((Time.time - m_startTime) <= inactiveDurationInSeconds)
            return;

        //set the trigger state back to inital state
        m_boxCollider.isTrigger = !activateTrigger;

        hasFinished = true;
    }

    override public void Execute()
    {
        hasFinished = false;

        //set the trigger assigned to this GameAction to booleanValue
        m_boxCollider.isTrigger = activateTrigger;

        m_startTime = Time.time;
        hasExecuted = true;

        if (ignoreTime == true)
        {
            hasFinished = true;
        }

        base.Execute();
    }

    override public void Stop()
    {
        if (ignoreTime == true)
            return;

        m_boxCollider.isTrigger = !activateTrigger;

        base.Stop();
    }
}
