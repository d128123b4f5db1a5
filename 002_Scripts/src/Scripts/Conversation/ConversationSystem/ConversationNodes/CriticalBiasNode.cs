/*
 * Conversation node that carries only the name of a critical bias.
 */
using UnityEngine;

public class CriticalBiasNode : ConversationNode
{
    public string m_criticalBiasName;
}
