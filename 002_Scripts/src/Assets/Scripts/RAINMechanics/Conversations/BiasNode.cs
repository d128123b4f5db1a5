/*
 * Marks a named bias example as encountered during a conversation, then plays the bias music,
 * creates a player alert marker, makes the bias glow and marks the manager's matching bias as
 * encountered.
 */
using UnityEngine;

public class BiasNode : ConversationNode
{
    public string m_biasName;

    public void ActivateBias()
    {
        if(ConversationEditor.EditorRunning)
        {
            return;
        }
        // A null name skips everything, including the error log.
        if (m_biasName != null)
        {
            foreach (GameObject g in BiasManager.m_singleton.mBiasExamples)
            {
                BiasExample bExample = g.GetComponent<BiasExample>();
                // Compares the example's object name exactly, and the first match does all the
                // work and returns.
                if(bExample.name.Equals(m_biasName))
                {
                    g.GetComponent<BiasExample>().SetEncountered(true);

                    MusicManager.Bias();
                    CharacterAlertObject.CreatePlayerAlertMarker(BiasManager.m_singleton.m_characterBiasAlertGameObjectPrefab);
                    BiasManager.m_singleton.MakeBiasGlow(bExample.m_bias);

                    string biasName = bExample.m_bias.GetName();
                    // The example's bias is looked up again by name in the manager, and if the
                    // lookup finds nothing, that step is skipped.
                    Bias realBias = BiasManager.m_singleton.GetBiasByName(biasName);

                    if (realBias != null)
                    {
                        realBias.GetComponent<Bias>().SetEncountered(true);
                    }
                    return;
                }
            }
            // Reached only when no example in the manager's list has the name.
            Debug.LogError("Unable to find a bias example named " + m_biasName + " loaded by the current chapter.  Perhaps it's name was changed and the conversation wasn't updated?");
        }
    }
}
