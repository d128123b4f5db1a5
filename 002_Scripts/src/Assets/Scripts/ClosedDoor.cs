/*
 * Blocks the player character at this trigger by pushing it back on entry and pinning its
 * navigation destination while inside.
 */
using UnityEngine;

public class ClosedDoor : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == Quest.playerCharacter.gameObject)
        {
            // Steps back 0.1 units against the movement: velocity (3,0,4) normalizes to
            // (0.6,0,0.8), shifting the player by (-0.06,0,-0.08). Zero velocity moves nothing.
            Quest.playerCharacter.transform.position = Quest.playerCharacter.transform.position - Quest.playerCharacter.GetComponent<UnityEngine.AI.NavMeshAgent>().velocity.normalized * 0.1f;
            Quest.playerCharacter.GetComponent<UnityEngine.AI.NavMeshAgent>().destination = Quest.playerCharacter.transform.position;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject == Quest.playerCharacter.gameObject)
        {
            // Repeated each physics step while overlapping, so any newer destination is
            // overridden.
            Quest.playerCharacter.GetComponent<UnityEngine.AI.NavMeshAgent>().destination = Quest.playerCharacter.transform.position;
        }
    }
}
