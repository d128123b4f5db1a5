/*
 * Allows or blocks a named NavMesh area for the player or a spawned character by setting or
 * clearing that area's bit in its agent's area mask, then finishes at once.
 */
using UnityEngine;
using UnityEngine.AI;

public class GameActionDynamicPathing : GameAction 
{
	public string 			m_navLayer;
	public bool				m_passable;
	public bool				m_targetIsPlayer = true;
	public SpawnCharacter 	m_characterSpawner;
	NavMeshAgent			m_navMeshAgent;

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

		Character character;
		if (m_targetIsPlayer)
			character = Quest.playerCharacter;
		else
			character = m_characterSpawner.getCharacter();

		if (character) {
			m_navMeshAgent = character.gameObject.GetComponent<NavMeshAgent> ();
            int area = NavMesh.GetAreaFromName(m_navLayer);
            // Example: area 3 with mask 0b1000 gives bit 1, so it is passable; the XOR below runs
            // only when that bit is set, so it always clears the bit and never turns it on.
            bool currentlyPassable = ((m_navMeshAgent.areaMask >> area) & 1) == 1;
			if (m_passable) {
                m_navMeshAgent.areaMask |= (1 << area);
			} else  {
                if (currentlyPassable)
                    m_navMeshAgent.areaMask ^= (1 << area);
			}				

		} else
			Debug.LogError ("GameActionDynamicPathing - Unable to find character.");

		hasExecuted = true;
		hasFinished = true;

		base.Execute ();
	}
}
