/*
 * Conversation node holding one line of dialogue and the name of its speaker.
 */
using UnityEngine;

public class DialogueNode : ConversationNode
{
    public string Dialogue { set; get; }
    public string Speaker { set; get; }
}
