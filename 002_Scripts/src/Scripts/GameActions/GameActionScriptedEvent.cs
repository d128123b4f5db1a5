/*
 * Runs a cutscene: a chain of GameActions driven by one conversation attached from
 * m_conversationResource. Execute attaches the conversation and raises
 * MouseController.DisableMouse by one. It then gives the conversation to each
 * GameActionPlayScriptedEventConvo in the chain and this event to each
 * GameActionDisplayCutsceneBubble, and runs the chain as a cutscene. When the chain finishes, or
 * on Stop, the remaining conversation nodes are walked to the end and DisableMouse is lowered
 * again.
 */
using UnityEngine;

public class GameActionScriptedEvent : GameAction
{
    public GameActionChainActions eventActions;
    public ConversationResource m_conversationResource;

    /// <summary>
    /// Handed to the chain's convo actions; m_convoNodeIndex tracks how far this event has stepped
    /// through it.
    /// </summary>
    private Conversation m_scriptedEventConversation;
    private int m_convoNodeIndex;
    /// <summary>
    /// Set by Execute, so Update only watches the chain after a run has started.
    /// </summary>
    private bool m_started;

    // Use this for initialization
    void Start () 
	{
        if(m_conversationResource == null)
        {
            Debug.LogError("GameActionScriptedEvent::Start - '" + name + "' does not have a conversation resource assigned.  This GameAction will be deactivated and will not run.");
            enabled = false;
            return;
        }
    }
	
	// Update is called once per frame
	void Update () 
	{
        if(m_started && !hasFinished)
        {
            // The action finishes on the same frame the chain reports finished.
            hasFinished = eventActions.IsFinished();
            if(hasFinished)
            {
                ProcessRemainingConversation();        
                --MouseController.DisableMouse;
                hasFinished = true;
            }
        }
	}

	public override void Execute ()
	{
        m_started = true;
        hasFinished = false;

        // An empty conversation name aborts with a log; DisableMouse is raised only when a
        // conversation is actually attached.
        if (!m_conversationResource.GetConversationName().Equals(""))
        {
            ++MouseController.DisableMouse;
            m_scriptedEventConversation = ConversationSystem.AttachConversation(gameObject, m_conversationResource);
            m_convoNodeIndex = m_scriptedEventConversation.mStartNode;
        }
        else
        {
            Debug.LogError("No conversation attached to this object - " + m_conversationResource.name);
            return;
        }

        // GetComponent returns the first GameActionScriptedEvent on this GameObject, and that is
        // the event the bubbles receive.
        GameActionScriptedEvent scriptedEvent = gameObject.GetComponent<GameActionScriptedEvent>();

        for(int i = 0; i < eventActions.toExecute.Count; ++i)
        {
            GameAction gameAction = eventActions.toExecute[i];
            // Exact type comparison: subclasses of these actions get neither the conversation nor
            // the event.
            if(gameAction.GetType() == typeof(GameActionPlayScriptedEventConvo))
            {
                GameActionPlayScriptedEventConvo cutsceneConvor = ((GameActionPlayScriptedEventConvo)gameAction);
                cutsceneConvor.SetScriptedEventConversation(m_scriptedEventConversation);
            }

            if(gameAction.GetType() == typeof(GameActionDisplayCutsceneBubble))
            {
                GameActionDisplayCutsceneBubble cutsceneBubble = ((GameActionDisplayCutsceneBubble)gameAction);
                cutsceneBubble.SetSetupCutsceneBubbleScriptedEvent(scriptedEvent);
            }
        }

        eventActions.isCutscene = true;
        eventActions.Execute();
        hasExecuted = true;
        base.Execute();
    }

    public override void Stop()
    {
        ProcessRemainingConversation();
        --MouseController.DisableMouse;
        base.Stop();
    }

    private void ProcessRemainingConversation()
    {
        //cleanup conversation, setting all remaining nodes to the repsonses
        while (m_convoNodeIndex != -1)
        {
            // Dialogue nodes are stepped with GetNextNode, and every node is then stepped with
            // GetNextCutsceneNode, walking the index to -1.
            if (m_scriptedEventConversation.IsNodeOfType(m_convoNodeIndex, typeof(DialogueNode)))
            {
                m_convoNodeIndex = m_scriptedEventConversation.GetNextNode(m_convoNodeIndex);
            }

            m_convoNodeIndex = m_scriptedEventConversation.GetNextCutsceneNode(m_convoNodeIndex);
        }
    }

    /// <summary>
    /// Uses the same stepping as GameActionPlayScriptedEventConvo but over this event's own index,
    /// so nodes shown here are not walked again by ProcessRemainingConversation.
    /// </summary>
    public void ProcessConversationForCutsceneBubble(GameActionDisplayCutsceneBubble displayBubbleAction)
    {
        while(m_convoNodeIndex != -1 && !m_scriptedEventConversation.IsNodeOfType(m_convoNodeIndex, typeof(DialogueNode)))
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

        m_convoNodeIndex = m_scriptedEventConversation.GetNextNode(m_convoNodeIndex);
    }
}
