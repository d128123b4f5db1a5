/*
 * Links a scene object to a Bias definition and tracks whether its BiasEncounter tag has been
 * seen. Update waits for BiasManager to finish loading, registers with it, and reads encounter
 * state from two colon-separated PlayerPrefs lists: one per bias and one per active quest under
 * "questName:Continue". SetEncountered appends the tag to both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class BiasExample : MonoBehaviour
{
    public string BiasEncounter;
    public string BiasHint;
    public Bias m_bias; //there must be a bias attached to this example
    bool m_loaded;
    bool m_encountered;
    bool m_shouldNotGlow;

    // Use this for initialization
    void Start()
    {
    }

    private void OnDestroy()
    {
       // Requires BiasManager.m_singleton to exist when this object is destroyed.
       BiasManager.m_singleton.mBiasExamples.Remove(gameObject);
    }


    void Update()
    {
        // When the lookup fails, m_loaded stays false but the object is deactivated, so Update
        // stops running.
        if (!m_loaded && BiasManager.m_singleton && BiasManager.m_loaded)
        {
            Bias tempBias = BiasManager.m_singleton.GetBiasByName(m_bias.name);
            if(tempBias != null)
            {
                BiasManager.m_singleton.AddBiasExample(gameObject, tempBias);
                m_loaded = true;
            }
            else
            {
                gameObject.SetActive(false);
            }

            string biasString = PlayerPrefs.GetString(m_bias.GetName());

            // Contains is a substring test. A tag found in the active quest's list counts as
            // encountered and keeps the glow. A tag found only in the per-bias list counts as
            // encountered without glow.
            if(PlayerPrefs.GetString(QuestManager.GetActiveQuest().questName + ":Continue").Contains(BiasEncounter))
            {
                m_encountered = true;
            }
            else if(biasString.Contains(BiasEncounter))
            {
                m_encountered = true;
                m_shouldNotGlow = true;
            }

        }
    }

    public bool HasEncountered()
    {
        return m_encountered;
    }

    public bool ShouldGlow()
    {
        return !m_shouldNotGlow;
    }

    public void SetEncountered(bool encountered)
    {
        if (encountered)
        {
            string currentString = PlayerPrefs.GetString(m_bias.GetName());  
            if(!currentString.Contains(BiasEncounter))
            {
                // A colon goes only between entries: "" becomes "X", then "X:Y".
                if(currentString != "")
                {
                    currentString += ':';
                }
                currentString += BiasEncounter;

                PlayerPrefs.SetString(m_bias.GetName(), currentString);
            }

            currentString = PlayerPrefs.GetString(QuestManager.GetActiveQuest().questName + ":Continue");
            if(!currentString.Contains(BiasEncounter))
            {
                if(currentString != "")
                {
                    currentString += ':';
                }
                currentString += BiasEncounter;
                PlayerPrefs.SetString(QuestManager.GetActiveQuest().questName + ":Continue", currentString);
            }
        }
        m_encountered = encountered;
    }

    /// <summary>
    /// Sets the flag without writing to PlayerPrefs.
    /// </summary>
    public void SetEcounteredEditor(bool encountered)
    {
        m_encountered = encountered;
    }
}
