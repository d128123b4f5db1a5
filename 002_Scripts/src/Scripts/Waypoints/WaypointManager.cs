/*
 * Holds the display flag that PathDisplayer checks. The static instance is only assigned in Start.
 */
using UnityEngine;

public class WaypointManager : MonoBehaviour {
    public static WaypointManager m_singleton = null;
    private bool m_ShouldDisplay = true;

    public bool ShouldDisplay
    {
        get
        {
            return m_ShouldDisplay;
        }
        set
        {
            m_ShouldDisplay = value;
        }
    }

	// Use this for initialization
	void Start () {
        m_singleton = this;
	}
}
