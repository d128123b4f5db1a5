/*
 * Conversation node holding a question, its speaker and a key string.
 */
using UnityEngine;

public class DataNode : ConversationNode
{
    public string m_question;
    public string m_speaker;
    public string m_key;
}
