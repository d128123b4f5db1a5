/*
 * Keeps the first instance as a static singleton, which loads every BiasEvent asset under
 * Resources/BiasEvents at Start; later instances remove themselves.
 */
using UnityEngine;

public class BiasEventManager : MonoBehaviour
{
    BiasEvent[] m_biasEvents;

    /// <summary>
    /// Throws if read before any instance's Start has run.
    /// </summary>
    public static BiasEvent[] BiasEvents
    {
        get { return m_singleton.m_biasEvents; }
    }

    static BiasEventManager m_singleton;
    
    void Start()
    {
        if(m_singleton != null)
        {
           Destroy(this);
           return;
        }

        m_singleton = this;
        LoadBiasEvents();
    }

    void LoadBiasEvents()
    {
        m_biasEvents = Resources.LoadAll<BiasEvent>("BiasEvents/");
    }
}
