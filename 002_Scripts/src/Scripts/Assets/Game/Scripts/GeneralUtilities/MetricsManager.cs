/*
 * Singleton holder for play metrics that creates a fresh MetricsData at Start and stamps the
 * session start with Time.time.
 */
using UnityEngine;
using RData;

public class MetricsManager : MonoBehaviour {

    public static MetricsManager m_singleton;
    public MetricsData MetricsData { get; set; }

    public float TotalTimePlayed, StartTimeThisSession, TotalTimeThisSession;

    void Start()
    {
        if (m_singleton == null)
        {
            m_singleton = this;
        }

        MetricsData = new MetricsData();

        LoadMetrics();

        // mData is a struct, but it is a field of a class instance, so this assignment changes the
        // stored copy.
        MetricsData.mData.StartPlayTime = Time.time;
        StartTimeThisSession = Time.time;
    }



    void Update ()
    {
	
	}

    private void SaveMetrics()
    {

        
    }

    private void LoadMetrics()
    {

    }

}
