/*
 * Persistent singleton that owns the bias definitions, scene examples, critical biases and a glow
 * list. On its first Update it asks SaveSystem to load the BiasData directory. LoadDirectoryData
 * then copies each record into the definition whose mXMLToLoad name matches and marks it
 * encountered when PlayerPrefs holds a non-empty string under its name. BiasExample and
 * CriticalBias register themselves through AddBiasExample and AddCriticalBias. In the glow list
 * only the most recently added bias is flagged true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BiasManager : GameSystem
{
    public static BiasManager m_singleton;
    /// <summary>
    /// Static so BiasExample can poll it before looking up biases. It is set right after the load
    /// request in Update and never reset here.
    /// </summary>
    public static bool m_loaded = false;

    public GameObject biasPrefab; //used to display dialog on the info screen

    public List<GameObject> mBiasDefinitions; //bias types define the bias, each bias has it's own example. Bias Definitions are taken from the biases XML; each dialogue tree will have to have it's own bias example
    public List<GameObject> mBiasExamples = new List<GameObject>();

    public GameObject m_characterBiasAlertGameObjectPrefab;

    public List<GameObject> m_crticalBiases;

    /// <summary>
    /// Each entry pairs a bias with a flag that is true only for the newest glow added.
    /// </summary>
    List<KeyValuePair<Bias, bool>> m_glowingBiases = new List<KeyValuePair<Bias, bool>>();

    const string CRITICAL_BIASES_PATH = "/Resources/CriticalBiases/";

    public Texture2D m_questionMarkIcon;

    public Texture2D m_lockedBiasTexture;

    // Use this for initialization
    void Start()
    {
        // A duplicate removes only its component and returns before DontDestroyOnLoad, so its
        // GameObject is not kept across scene loads.
        if (m_singleton == null)
        {
            m_singleton = this;
        }
        else
        {
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(transform.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        //The save system won't load this, for some reason. So we need to manually load the biases here.
        if(!m_loaded)
        {
            SaveSystem.ForceLoadOfDirectory(this, typeof(BiasData));
            m_loaded = true;
        }

        if(PlayerPrefs.GetString("TOKENISM_") != "")
        {
            Debug.Log(PlayerPrefs.GetString("TOKENISM_"));
        }
    }

    /// <summary>
    /// Name matching is exact and case-sensitive. A record with no matching definition is ignored,
    /// and definitions sharing a name all receive it.
    /// </summary>
    public override void LoadDirectoryData(object[] toLoad)
    {
        for(int i = 0; i < toLoad.Length; i++)
        {
            BiasData data = (BiasData)toLoad[i];
            foreach(GameObject biasDef in mBiasDefinitions)
            {
                if(data._Data.name == biasDef.GetComponent<Bias>().mXMLToLoad.name)
                {
                    biasDef.GetComponent<Bias>().LoadSaveData(data);
                    // Reads the same key under which BiasExample.SetEncountered stores its
                    // colon-separated tag list.
                    if(PlayerPrefs.GetString(biasDef.GetComponent<Bias>().GetName()) != "")
                    {
                        biasDef.GetComponent<Bias>().SetEncountered(true);
                    }
                    else
                    {
                        biasDef.GetComponent<Bias>().SetEncountered(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The example is added even when the lookup fails. Here a bias is only ever marked
    /// encountered, never cleared. The lookup uses the passed Bias's object name, compared
    /// case-insensitively with each definition's GetName().
    /// </summary>
    public void AddBiasExample(GameObject biasExample, Bias b)
    {
        m_singleton.mBiasExamples.Add(biasExample);

        Bias bias = GetBiasByName(b.name);
        if (bias != null)
        {
            if (biasExample.GetComponent<BiasExample>().HasEncountered())
                bias.GetComponent<Bias>().SetEncountered(true);
        }
    }

    public void AddCriticalBias(GameObject criticalBias)
    {
        m_singleton.m_crticalBiases.Add(criticalBias);
    }

    /// <summary>
    /// Unknown names return false after two error logs, one from GetBiasByName and one here.
    /// </summary>
    public bool CheckIfEncounteredBias(string biasName)
    {
        Bias bias = GetBiasByName(biasName);

        if ( bias != null )
        {
            return bias.GetEncountered();
        }

        Debug.LogError(biasName + " does not exist");

        return false;
    }

    /// <summary>
    /// Linear search that upper-cases both sides, so "abc" finds "ABC". The first match wins, and a
    /// failed lookup logs an error and returns null.
    /// </summary>
    public Bias GetBiasByName(string biasName)
    {
        Bias b = null;

        foreach ( GameObject bias in m_singleton.mBiasDefinitions )
        {
            b = bias.GetComponent<Bias>();
            if ( b.GetName().ToUpper().Equals(biasName.ToUpper()) )
            {
                return b;
            }
        }

        Debug.LogError("Unable to locate a bias type named " + biasName);

        return null;
    }

    /// <summary>
    /// Matches the GameObject name exactly, not m_name, and requires a CriticalBias component.
    /// </summary>
    public CriticalBias GetCriticalBiasByName(string criticalBiasName)
    {
        foreach ( GameObject criticalBias in m_singleton.m_crticalBiases )
        {
            if ( criticalBias.name == criticalBiasName && criticalBias.GetComponent<CriticalBias>() != null )
            {
                return criticalBias.GetComponent<CriticalBias>();
            }
        }

        Debug.LogError("Unable to locate critical bias named " + criticalBiasName);

        return null;
    }

    public override Type GetSaveDataType()
    {
        return typeof(BiasData);
    }

    /// <summary>
    /// A fixed name, unlike Bias, whose name comes from its loaded data.
    /// </summary>
    public override string GetName()
    {
        return "TheBiases";
    }

    /// <summary>
    /// A bias already listed keeps its current flag. Otherwise every entry is cleared and the new
    /// one is added as true: with A(true), adding B gives A(false), B(true).
    /// </summary>
    public void MakeBiasGlow(Bias biasToAdd)
    {
        foreach(KeyValuePair<Bias, bool> kvp in m_glowingBiases)
        {
            if(kvp.Key == biasToAdd)
            {
                return;
            }
        }

        for(int i = 0; i < m_glowingBiases.Count; i++)
        {
            // KeyValuePair is immutable, so each entry is replaced rather than edited.
            m_glowingBiases[i] = new KeyValuePair<Bias, bool>(m_glowingBiases[i].Key, false);
        }

        m_glowingBiases.Add(new KeyValuePair<Bias, bool>(biasToAdd, true));
    }

    public void StopBiasGlow(Bias biasToStop)
    {
        foreach(KeyValuePair<Bias, bool> kvp in m_glowingBiases)
        {
            if(kvp.Key == biasToStop)
            {
                // Returning right after Remove ends the loop before the enumerator moves over the
                // changed list.
                m_glowingBiases.Remove(kvp);
                return;
            }
        }
    }

    /// <summary>
    /// Counts any listed bias, whatever its flag.
    /// </summary>
    public bool IsBiasGlowing(Bias biasToCheck)
    {
        foreach(KeyValuePair<Bias, bool> kvp in m_glowingBiases)
        {
            if(kvp.Key == biasToCheck)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes the bias only when its flag is false, meaning a newer bias was added after it; the
    /// newest stays listed.
    /// </summary>
    public void StopBiasGlowIfTurnedOff(Bias biasToPossiblyStop)
    {
        foreach(KeyValuePair<Bias, bool> kvp in m_glowingBiases)
        {
            if(kvp.Key == biasToPossiblyStop)
            {
               if(!kvp.Value)
               {
                    m_glowingBiases.Remove(kvp);
                    return;
               }
               else
               {
                    return;
               }
            }
        }
    }

    /// <summary>
    /// Throws if no manager has started.
    /// </summary>
    public static Texture2D GetQuestionMarkIcon()
    {
        return m_singleton.m_questionMarkIcon;
    }

    public static Texture2D GetLockedBiasTexture()
    {
        return m_singleton.m_lockedBiasTexture;
    }

    /// <summary>
    /// Clears only the in-memory flags. PlayerPrefs strings stay, so a later LoadDirectoryData
    /// would mark those biases encountered again.
    /// </summary>
    public static void ClearEncounteredBiases()
    {
        foreach(GameObject bias in m_singleton.mBiasDefinitions)
        {
            bias.GetComponent<Bias>().SetEncountered(false);
        }
        MusicManager.ResetAudio();
    }
}
