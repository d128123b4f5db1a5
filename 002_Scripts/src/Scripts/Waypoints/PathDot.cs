/*
 * Moves a fading path marker along the NavMesh toward a destination. It removes itself when
 * waypoints are hidden, a cutscene overlay shows, it comes within 1.5 units of the target, or it
 * fades out.
 */
using UnityEngine;
using UnityEngine.AI;

public class PathDot : MonoBehaviour 
{
    public GameObject m_plane;
    private GameObject m_Destination;

    private NavMeshAgent m_Agent;
    private bool rotated = false;

	// Use this for initialization
	void Start () 
    {
        m_Agent = GetComponent<NavMeshAgent>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if(m_Agent.hasPath && m_Agent.path.corners.Length != 0 && !rotated)
        {
            rotated = true;
            Vector3 nextPoint = m_Agent.path.corners[1];
            // The agent is disabled while the transform turns toward the next path corner, then
            // the plane is shown; the rotated flag limits this to the first frame that has a path.
            m_Agent.enabled = false;
            transform.LookAt(nextPoint);
            m_Agent.enabled = true;
            m_plane.SetActive(true);
        }

        if(m_Destination && m_Agent.enabled)
        {
            NavMeshHit hit;
            // Retargets every frame to the closest NavMesh point within 5 units, using the agent's
            // own area mask.
            NavMesh.SamplePosition(m_Destination.transform.position, out hit, 5.0f, m_Agent.areaMask);
            m_Agent.SetDestination(hit.position);
        }

        bool overlayOn = false;
        if (CutsceneOverlayUIController.Instance)
        {
            overlayOn = CutsceneOverlayUIController.Instance.IsOverlayOn();
        }

        if (!WaypointManager.m_singleton.ShouldDisplay || overlayOn)
        {
            Destroy(this.gameObject);


        }


        if (m_Destination && (transform.position - m_Destination.transform.position).magnitude < 1.5f)
        {
            Destroy(this.gameObject);

        }

        if (GetComponentInChildren<Renderer>())
        {
            Material childMat = GetComponentInChildren<Renderer>().material;
            if (childMat.color.a < 0.1)
            {
                Destroy(this.gameObject);
            }

            // Alpha drops by 0.8 per second, so a marker starting at 1.0 falls below 0.1 after
            // about 1.1 seconds.
            childMat.color = new Color(childMat.color.r, childMat.color.g, childMat.color.b, childMat.color.a - 0.8f * Time.deltaTime);
        }
    }

    public void SpawnDot(GameObject destination)
    {
        m_Destination = destination;
    }
}
