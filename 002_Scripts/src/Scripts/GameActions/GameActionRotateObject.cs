using UnityEngine;

/** GameAction to rotate a world object. */
public class GameActionRotateObject : GameAction
{
    public float m_degrees;
    public GameObject m_object;

	// Use this for initialization
	void Start () 
	{
		
	}

    /**
     * Execute: Rotates the world object by the given number of degrees.
     ***/
    public override void Execute()
    {
        m_object.transform.eulerAngles += new Vector3(0, m_degrees, 0);

        hasFinished = true;
        hasExecuted = true;
        base.Execute();
    }
}
