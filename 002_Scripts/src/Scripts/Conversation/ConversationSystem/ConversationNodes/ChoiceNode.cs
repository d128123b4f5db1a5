using System.Collections.Generic;
using UnityEngine;

public class ChoiceNode : ConversationNode
{
    public List<string> m_choices;
    public string m_speaker;

    private const int MAX_CHARACTERS_PER_LINE = 70; // This should probably not be in the conversation system
}
