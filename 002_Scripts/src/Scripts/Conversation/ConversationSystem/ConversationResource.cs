/*
 * Holds one conversation's line texts, node IDs and audio clips as three parallel lists, plus the
 * XML asset whose name identifies the conversation. Entry i of each list belongs to the same node,
 * so the lists must stay in the same order and length.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ConversationResource : MonoBehaviour
{
    //The conversationlines we need to load
    public List<string> m_conversationLines = new List<string>();
    //The ID's for the conversation lines we need to load
    public List<int> m_conversationNodeIDs = new List<int>();
    //The mp3 clip for the conversationLine
    public List<AudioClip> m_audioFiles = new List<AudioClip>();

    public TextAsset m_conversationXML;

    void Start()
    {
    }

    void Update()
    {
    }

    public int GetNodeID(int index)
    {
        return m_conversationNodeIDs[index];
    }

    public string GetNodeLine(int index)
    {
        return m_conversationLines[index];
    }

    public void ClearResource()
    {
        m_conversationLines.Clear();
        m_conversationNodeIDs.Clear();
        m_audioFiles.Clear();
    }

    /// <summary>
    /// Counts as loaded as soon as any node ID is present, whatever the other two lists hold.
    /// </summary>
    public bool Loaded()
    {
        return m_conversationNodeIDs.Count > 0;
    }

    /// <summary>
    /// A linear search finds the first position of the ID, and that position indexes the audio
    /// list. Duplicate IDs resolve to the first one, and an ID that is absent gives null.
    /// </summary>
    public AudioClip GetAudioClipByID(int nodeID)
    {
        int index = -1;
        for (int i = 0; i < m_conversationNodeIDs.Count; ++i)
        {
            if (nodeID == m_conversationNodeIDs[i])
            {
                index = i;
                break;
            }
        }
        if (index != -1)
        {
            return m_audioFiles[index];
        }
        return null;
    }

    /// <summary>
    /// The returned name is the key AttachConversation looks up in
    /// ConversationSystem.mConversations. Without an XML asset the method logs an error and returns
    /// an empty string.
    /// </summary>
    public string GetConversationName()
    {
        if (m_conversationXML == null)
        {
            Debug.LogError(name + " does not have a conversation XML file, no conversation will play for this character.");
            return "";
        }
        else
        {
            return m_conversationXML.name;
        }
    }
}
