/*
 * Shows a scripted conversation as a timed series of speech bubbles, one dialogue node at a time.
 * The conversation must be passed in through SetScriptedEventConversation before Execute. Execute
 * sets the node index to the start node. Every m_timeBetweenNodes seconds, Update destroys the
 * previous bubble and spawns a fresh one from m_speechBubblePrefab, filled by
 * ProcessConversationForCutsceneBubble. The action finishes on the first interval after the node
 * index has reached -1.
 */
using UnityEngine;

public class GameActionPlayScriptedEventConvo : GameAction
{
    public float m_timeBetweenNodes;
    public GameActionDisplayCutsceneBubble m_speechBubblePrefab;

    /// <summary>
    /// Next node to show; -1 means the conversation is used up.
    /// </summary>
    private int m_convoNodeIndex;
    private float m_displayNodeStartTime;
    private Conversation m_scriptedEventConversation;
    private GameActionDisplayCutsceneBubble m_currentBubble;

    // Use this for initialization
    void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
        if(hasExecuted && !hasFinished)
        {
            // The comparison is strictly greater: with m_timeBetweenNodes 3 and the last bubble
            // shown at time 10, the next appears on the first frame after 13.
            if((Time.time - m_displayNodeStartTime) > m_timeBetweenNodes)
            {
                if(m_currentBubble != null)
                {
                    m_currentBubble.CleanUpCutsceneBubble();
                    Destroy(m_currentBubble.gameObject);
                }
                
                if(m_convoNodeIndex == -1)
                {
                    hasFinished = true;
                    return;
                }

                m_currentBubble = Instantiate(m_speechBubblePrefab) as GameActionDisplayCutsceneBubble;
                // The bubble's display duration equals the interval, so each bubble lasts until
                // Update replaces it.
                m_currentBubble.textDisplayDuration = m_timeBetweenNodes;
                ProcessConversationForCutsceneBubble(m_currentBubble);                
                Character character = m_currentBubble.GetCharacterToSpeak();
                if (character != null)
                {
                    // Parenting to the speaking character makes the bubble follow that character.
                    m_currentBubble.transform.parent = character.transform; 
                }
                m_currentBubble.Execute();
                m_displayNodeStartTime = Time.time;
            }
        }
    }

	public override void Execute ()
	{
        // Returns without setting hasExecuted, so Update never starts showing bubbles.
        if(m_scriptedEventConversation == null)
        {
            Debug.LogError("GameActionPlayScriptedEventConvo::Execute - No conversation has been set, GameAction will not play.");
            return;
        }

        m_convoNodeIndex = m_scriptedEventConversation.mStartNode;

        hasExecuted = true;        
		base.Execute();
    }

    public void ProcessConversationForCutsceneBubble(GameActionDisplayCutsceneBubble displayBubbleAction)
    {
        // Skips non-dialogue nodes with GetNextCutsceneNode; if none remain, the bubble gets an
        // empty speaker and text.
        while (m_convoNodeIndex != -1 && !m_scriptedEventConversation.IsNodeOfType(m_convoNodeIndex, typeof(DialogueNode)))
        {
            m_convoNodeIndex = m_scriptedEventConversation.GetNextCutsceneNode(m_convoNodeIndex);
        }

        if (m_convoNodeIndex == -1)
        {
            displayBubbleAction.SetCutsceneBubbleInformation("", "");
            return;
        }

        string mainNodeText = m_scriptedEventConversation.GetNodeMainText(m_convoNodeIndex);
        string speakerName = m_scriptedEventConversation.GetSpeakerName(m_convoNodeIndex);
        displayBubbleAction.SetCutsceneBubbleInformation(speakerName, mainNodeText);

        // Steps past the shown node with GetNextNode, so the next interval starts from there.
        m_convoNodeIndex = m_scriptedEventConversation.GetNextNode(m_convoNodeIndex);
    }

    public void SetScriptedEventConversation(Conversation convo)
    {
        m_scriptedEventConversation = convo;
    }    
}
