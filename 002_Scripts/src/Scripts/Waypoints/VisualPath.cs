/*
 * Shows a path between this object and a destination by spawning a PathDisplayer; setting m_dest
 * makes the next Update spawn one and then clear the field.
 */
using UnityEngine;
using UnityEngine.AI;

public class VisualPath : MonoBehaviour {
    public GameObject m_PathDisplayer;
    private GameObject m_PathDisplay;
    public GameObject m_dest;

	void Update () {
        if(m_dest)
        {
            SpawnPath(m_dest);
            m_dest = null;
        }
	}

    public void SpawnPath(GameObject destination)
    {
        // Only one display exists at a time, so the previous one is destroyed first. The new one
        // spawns at the NavMesh point within 1 unit of the destination, searched across all areas.
        if (m_PathDisplay)
        {
            Destroy(m_PathDisplay);
        }

        NavMeshHit hit;
        NavMesh.SamplePosition(destination.transform.position, out hit, 1.0f, -1);
        m_PathDisplay = Instantiate(m_PathDisplayer, hit.position, transform.rotation);
        m_PathDisplay.GetComponent<PathDisplayer>().Origin = destination;
        m_PathDisplay.GetComponent<PathDisplayer>().Destination = gameObject;
        m_PathDisplay.GetComponent<NavMeshAgent>().SetDestination(hit.position);
    }

    public void StopPath()
    {
        Destroy(m_PathDisplay);
    }
}
