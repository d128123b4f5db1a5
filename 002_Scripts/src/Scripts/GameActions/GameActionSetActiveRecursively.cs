using UnityEngine;

/** GameAction to recursively disable/enable a GameObject. */
public class GameActionSetActiveRecursively : GameAction
{
    public GameObject m_parentObject;
    public bool m_active;

    // Use this for initialization
    void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

    public override void Execute()
    {
        m_parentObject.SetActive(m_active);
        hasFinished = true;
        hasExecuted = true;
        base.Execute();
    }
}
