/*
 * Every two seconds, spawns a Dot about 2 units back along this agent's path from Destination,
 * snaps it onto the NavMesh and sends the dot's own agent toward Origin. This happens only while
 * the agent has a path, WaypointManager allows display and no cutscene overlay is on. The agent is
 * aimed at Destination every frame, so its path corners give the route that SetDotSpawn walks
 * backward along.
 */
using UnityEngine;
using UnityEngine.AI;

public class PathDisplayer : MonoBehaviour {
    public GameObject Dot;
    public GameObject Origin;
    public GameObject Destination;
    
    private NavMeshAgent m_Agent;
    private float m_LastSpawnTime;

    // Use this for initialization
    void Start() {
        m_Agent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update() {
        if (m_Agent == null)
        {
            Destroy(this.gameObject);
        }

        // m_LastSpawnTime starts at 0, so the first dot can appear once Time.time passes 2 s.
        if (Time.time - m_LastSpawnTime > 2.0f)
        {
            bool overlayOn = false;
            if (CutsceneOverlayUIController.Instance != null)
            {
                overlayOn = CutsceneOverlayUIController.Instance.IsOverlayOn();
            }

            if (m_Agent.hasPath
                && WaypointManager.m_singleton.ShouldDisplay
                && !overlayOn
                && (Destination != null)
                && (Origin != null))
            {
                // Starts at the last corner, which is the destination end of the path, and steps
                // toward the corner before it.
                Vector3 newDotSpawnPosition = SetDotSpawn(2, m_Agent.path, m_Agent.path.corners.Length - 1, Destination.transform.position);
                
                //Makes sure dot spawns on ground.
                NavMeshHit hit;
                // An area mask of -1 accepts every area, and the search stays within 5 units.
                NavMesh.SamplePosition(newDotSpawnPosition, out hit, 5.0f, -1);
                newDotSpawnPosition = hit.position;

                GameObject newDot = Instantiate(Dot, newDotSpawnPosition, transform.rotation);
                NavMeshAgent newAgent = newDot.GetComponent<NavMeshAgent>();
                newAgent.areaMask = m_Agent.areaMask;
                if (newAgent.isActiveAndEnabled && newAgent.isOnNavMesh)
                {
                    newAgent.SetDestination(Origin.transform.position);
                }

                PathDot pathDot = newDot.GetComponent<PathDot>();
                pathDot.SpawnDot(Origin);
                pathDot.m_plane.SetActive(false);
                NavMesh.SamplePosition(Destination.transform.position, out hit, 5.0f, m_Agent.areaMask);
                m_Agent.SetDestination(hit.position);

                m_LastSpawnTime = Time.time;
            }
        }

        if(Destination)
            m_Agent.SetDestination(Destination.transform.position);
    }

    /// <summary>
    /// Moves distanceToTravel from currentPosition toward corners[m_PathPosition - 1]. If that
    /// overshoots the corner, it continues from the corner with the leftover distance and recurses.
    /// It returns Origin once index 0 is reached. Example: with a distance of 2 and a corner 0.5
    /// away, the remaining 1.5 carries on toward the previous corner.
    /// </summary>
    private Vector3 SetDotSpawn(float distanceToTravel, NavMeshPath m_Path, int m_PathPosition, Vector3 currentPosition)
    {
        //Sets the currentPosition 1 distanceToTravel away from the currentPosition
        Vector3 posDifference = m_Path.corners[m_PathPosition - 1] - currentPosition;
        Vector3 newPosition = currentPosition + posDifference.normalized * distanceToTravel;

        Vector3 oldDir = m_Path.corners[m_PathPosition - 1] - currentPosition;
        Vector3 newDir = m_Path.corners[m_PathPosition - 1] - newPosition;

        // The directions match only if newPosition fell short of the corner. Landing past it
        // reverses the direction, and landing exactly on it gives a zero vector.
        if (oldDir.normalized == newDir.normalized)
        {
            return newPosition;
        }
        else
        {
            float newDistanceToTravel = distanceToTravel - (m_Path.corners[m_PathPosition - 1] - currentPosition).magnitude;
            Vector3 tempCurrentPosition = m_Path.corners[m_PathPosition - 1];
            m_PathPosition--;

            if (m_PathPosition > 0)
            {
                currentPosition = tempCurrentPosition;
                return SetDotSpawn(newDistanceToTravel, m_Path, m_PathPosition, currentPosition);
            }
            else
            {
                return Origin.transform.position;
            }
        }
    }
}
