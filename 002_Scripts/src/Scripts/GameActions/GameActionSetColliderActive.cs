using UnityEngine;

/** GameAction to disable a character or world object's collider. */
public class GameActionSetColliderActive : GameAction
{
    public GameObject m_object;
    public SpawnCharacter m_characterSpawner;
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
        // The character and the object are applied independently, and either may be unset. The
        // action finishes within this call.
        if (m_characterSpawner && m_characterSpawner.getCharacter())
        {
            m_characterSpawner.getCharacter().gameObject.GetComponent<Collider>().enabled = m_active;
        }

        if (m_object)
        {
            m_object.GetComponent<Collider>().enabled = m_active;
        }

        hasFinished = true;
        hasExecuted = true;
        base.Execute();
    }
}
