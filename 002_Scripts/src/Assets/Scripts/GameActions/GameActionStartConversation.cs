/*
 * Starts the conversation attached to a spawned character. The action finishes when a
 * ConversationEndedCallback message names that conversation, or on the next Update if blocking is
 * false. Execute first resets a run that has already finished, then checks the player, the spawned
 * character and its Conversation. It can swap in intro and outro chains, and it records the
 * conversation name for the callback to match.
 */
using UnityEngine;

public class GameActionStartConversation : GameAction
{
    public SpawnCharacter characterToSpeakToSpawner;
    public GameActionChainActions m_introChainSequenceOverride;
    public GameActionChainActions m_outroChainSequenceOverride;

    private string m_conversationName;


    void Start()
    {
        Messenger<string>.AddListener("ConversationEndedCallback", ConversationFinishedCallback);
    }

    void Update()
    {
        if (hasExecuted == true && blocking == false)
        {
            hasFinished = true;
        }
    }

    override public void Execute()
    {
        //Handle the resetting of this game action.
        if (hasFinished == true && hasExecuted == true)
        {
            hasFinished = false;
            hasExecuted = false;
        }

        Character playerCharacter = Quest.playerCharacter;
        Character spawnedChar = characterToSpeakToSpawner.getCharacter();

        if (playerCharacter == null)
        {
            Debug.LogError("Unable to get character info from 'characterPrefab1'");
            return;
        }

        if (spawnedChar == null)
        {
            Debug.LogError("Unable to get character info from 'characterPrefab2'");
            return;
        }

        Conversation cs = spawnedChar.GetComponent<Conversation>();

        if (cs == null)
        {
            Debug.LogError("Unable to find a conversation on " + spawnedChar.name);
            return;
        }

        // Overrides apply only when both chains are set; a single chain on its own is ignored.
        if (m_introChainSequenceOverride != null && m_outroChainSequenceOverride != null)
        {
            cs.OverrideConversationActions(m_introChainSequenceOverride, m_outroChainSequenceOverride);
        }

        ConversationSystem.BeginConversationSequence(spawnedChar, cs);

        m_conversationName = cs.mName;
        hasExecuted = true;

        base.Execute();
    }

    private void ConversationFinishedCallback(string conversationName)
    {
        // Matching on the stored name means endings of other conversations are ignored.
        if (hasExecuted == true && m_conversationName == conversationName)
        {
            hasFinished = true;
        }
    }
}
