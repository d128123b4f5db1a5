/*
 * Scene data for a critical bias moment: name, description, timer length, linked example, two
 * alternative bias names and effect strings. At Start it registers its GameObject with
 * BiasManager, which later finds it by GameObject name.
 */
using UnityEngine;

public class CriticalBias : MonoBehaviour
{
    public string m_name;
    public string m_description;
    public float m_timerDuration;
    public BiasExample m_biasExample;
    public string m_alternativeBias1Name;
    public string m_alternativeBias2Name;
    public string m_correctEffect;
    public string m_incorrectEffect;
    public string m_alt1CorrectEffect;
    public string m_alt2CorrectEffect;

    public enum CriticalBiasStates { Correct, Incorrect, Skipped, NotEncountered };

    // Use this for initialization
    void Start()
    {
        // Requires BiasManager to have started first and its m_crticalBiases list to exist.
        BiasManager.m_singleton.AddCriticalBias(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
