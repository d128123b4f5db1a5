/*
 * Holds one conversation as a graph of nodes keyed by integer ID and walks it for the dialogue UI,
 * cutscenes and save files. GetStartingIndex picks the entry node. GetNextNode or
 * GetNextCutsceneNode then step from node to node: action nodes run through CompleteAction and go
 * to their first child on success or their second on failure, while other nodes follow a
 * caller-chosen child index. GetNextNode remembers the last dialogue node it passed, and the
 * choice-text getters read that ID back. Boss failures set a static flag that every instance
 * shares. GetSaveData and LoadSaveData convert between the node objects and flat XMLDataNode
 * records.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Conversation system that sits as a component beside a Character, whose spoken-to state picks
/// between the start and continue nodes.
/// </summary>
[System.Serializable]
public class Conversation : GameSystem
{
    /// <summary>
    /// Static, so all conversations share one flag. FailedAttempt sets it once a boss node has used
    /// up its allowed failures, FailedConversation reads it, and ResetFailState clears it.
    /// </summary>
    private static bool s_failed = false;

    public string mName;
    public ConversationType mType;
    /// <summary>
    /// Entry node returned by GetStartingIndex when the character has not been spoken to yet, and
    /// when no bias event start node matched.
    /// </summary>
    public int mStartNode;
    /// <summary>
    /// Entry node returned by GetStartingIndex once the character's mSpokenToo is true.
    /// </summary>
    public int mContinueNode;
    public string mDirPath;
    /// <summary>
    /// ID of the most recent DialogueNode that GetNextNode stepped from. FindDialogParentNodeText
    /// shows this node's text for a choice node, so the dialogue must pass through GetNextNode
    /// before the choice is displayed.
    /// </summary>
    public int mLastDialogNodeID;
    /// <summary>
    /// Counts boss failures that stayed within mNumFailsAllowed. Nothing here resets it, and
    /// GetSaveData does not store it.
    /// </summary>
    public int failedBossAttempts;
    /// <summary>
    /// Number of boss failures tolerated before the shared fail flag is set. With 2, the first two
    /// failures raise the counter to 1 and then 2, and the third sets s_failed.
    /// </summary>
    public int mNumFailsAllowed;
    public bool m_active;


    /// <summary>
    /// Maps node ID to node. The key is expected to equal the node's ID.
    /// ConvertXMLDataNodetoConversationNode replaces the whole dictionary rather than merging into
    /// it.
    /// </summary>
    public Dictionary<int, ConversationNode> mConversationTree = new Dictionary<int, ConversationNode>();

    bool m_loaded;

    /// <summary>
    /// True between OverrideConversationActions and RestoreOverridenConversationActions. It guards
    /// the restore so that a restore without an override leaves the current actions in place.
    /// </summary>
    bool m_introOutroOverridden;
    private Character m_character;

    /// <summary>
    /// Intro and outro action chains handed out by the getters. The two overridden fields keep the
    /// previous pair while an override is active.
    /// </summary>
    GameActionChainActions m_introGameObject;
    GameActionChainActions m_outroGameObject;
    GameActionChainActions m_overriddenIntroGameObject;
    GameActionChainActions m_overriddenOutroGameObject;

    /// <summary>
    /// Supplies voice clips by node ID for PlayVoiceOver.
    /// </summary>
    private ConversationResource m_conversationResource;

    /// <summary>
    /// Loads whether the player has already spoken to this character. The key is the object name,
    /// then the display name, then the conversation name, the same key that
    /// ReleaseCharacterFromConversation writes.
    /// </summary>
    void Start()
    {
        // Only a Character on this same GameObject is used. m_character is later used by
        // PerformCharacterResponseToNode, the boss branch of CompleteAction and
        // ReleaseCharacterFromConversation.
        m_character = gameObject.GetComponent<Character>();
        if(m_character != null)
        {

            m_character.mSpokenToo = StateManager.GetSpokenToState(m_character.gameObject.name + m_character.mDisplayName + mName) ;
        }
        else
        {
            Debug.LogError("FUU");
        }
    }

    /// <summary>
    /// Starts the talking animation as a side effect, then chooses the first node. A pending bias
    /// event takes priority, and otherwise the spoken-to flag picks mContinueNode or mStartNode.
    /// </summary>
    public int GetStartingIndex(Character convoCharacter)
    {
        Scene currScene = SceneManager.GetActiveScene();
        // ConversationEditor has it's own way to play the Talking animation so we need to skip this
        // since the editor uses the Update function to do this.
        if (currScene.name != "ConversationEditor" && !convoCharacter.m_disableConversationAnimations)
        {
            convoCharacter.PlayTalkingAnimation();
        }

        // Check to see if a Bias Event has been chosen...
        var biasEventName = QuestManager.GetBiasEventName();
        // The match must be on both the event name and the Start type. If nothing matches, an
        // error is logged and the normal spoken-to choice is still returned rather than an error
        // ID.
        if(!string.IsNullOrEmpty(biasEventName))
        {
            // Find start node of the Bias Event...
            foreach (int key in mConversationTree.Keys)
            {
                // Compares the exact runtime type, so a subclass of BiasEventNode would not match.
                // If two Start nodes share a name, which one is returned follows dictionary
                // enumeration order, which is not defined.
                if (mConversationTree[key].GetType() == typeof(BiasEventNode))
                {
                    BiasEventNode eventNode = (BiasEventNode)mConversationTree[key];
                    // If we found Bias Event...
                    if (biasEventName.Equals(eventNode.BiasEventName))
                    {
                        // Start of Bias Event conversation...
                        if (eventNode.EventType == BiasEventNodeType.Start)
                            return eventNode.ID;
                    }
                }
            }

            // Couldn't find a start node for the Bias Event...
            Debug.LogError("Unable to find start node for Bias Event -- Make sure the name is the same on the node as it is on the Bias Event Prefab");
        }
        // if we haven't spoken to this person yet, start at the beginning, otherwise start at mContinueNode
        if (convoCharacter.mSpokenToo)
            return mContinueNode;
        else
            return mStartNode;
    }

    /// <summary>
    /// Returns the displayable text of a node: Dialogue for a DialogueNode, the question for a
    /// DataNode, and null for every other type. It also returns null for negative or unknown IDs.
    /// Negative IDs are logged as info, unknown IDs as errors.
    /// </summary>
    public string GetNodeMainText(int nodeID)
    {
        if (nodeID < 0)
        {
            Debug.Log("Conversations::GetNodeMainText -- Invalid nodeID");
            return null;
        }

        if (!mConversationTree.ContainsKey(nodeID))
        {
            Debug.LogError("Unable to find node " + nodeID + ". Get Sam.");
            return null;
        }

        if (mConversationTree[nodeID].GetType() != typeof(DialogueNode))
        {
            if (mConversationTree[nodeID].GetType() == typeof(DataNode))
            {
                DataNode node = (DataNode)mConversationTree[nodeID];

                return node.m_question;
            }
            Debug.Log("Trying to get text from a " + mConversationTree[nodeID].GetType() + ", which is a non-dialogue node!");
            return null;
        }

        DialogueNode getNode = (DialogueNode)mConversationTree[nodeID];

        return getNode.Dialogue;
    }

    //This is backwards; we don't want the main text of the choice, it has no text.  We want the main text from the parent node.
    public string GetChoiceMainText(int nodeID)
    {
        // Validates nodeID only for range, presence and being a ChoiceNode or BossNode. The text
        // itself never comes from nodeID.
        if (nodeID < 0)
        {
            Debug.Log("Conversations::GetNodeMainText -- Invalid nodeID");
            return null;
        }

        if (!mConversationTree.ContainsKey(nodeID))
        {
            Debug.LogError("Unable to find node " + nodeID + ". Get Sam.");
            return null;
        }

        if (mConversationTree[nodeID].GetType() != typeof(ChoiceNode) && mConversationTree[nodeID].GetType() != typeof(BossNode))
        {
            Debug.LogError("Trying to get text from non-choice node!  GetChoiceMainText is not being used as intended!");
            return null;
        }
        // The result depends on mLastDialogNodeID as set by GetNextNode, not on the node passed
        // in.
        return(FindDialogParentNodeText());
        
    }

    /// <summary>
    /// Returns an empty string on failure, unlike the null returned by the other text getters, so
    /// callers can show it without a null check.
    /// </summary>
    public string FindDialogParentNodeText()
    {
        // Catches both an unset or negative ID and an ID that no longer exists, for example after
        // LoadSaveData has replaced the tree.
        if (mLastDialogNodeID < 0 || !mConversationTree.ContainsKey(mLastDialogNodeID))
        {
            Debug.LogError("Unable to find Dialog Node ancestor to display text for this choice node. Do you have a dialog node before a choice node?");
            return("");
        }

        if (mConversationTree[mLastDialogNodeID].GetType() != typeof(DialogueNode))
        {
            Debug.LogError("Error finding dialog for the choice.  Something went wrong, find Sam!");
            return("");
        }
        return (((DialogueNode)mConversationTree[mLastDialogNodeID]).Dialogue);
        
    }
    /// <summary>
    /// Returns the speaker for DialogueNode and ChoiceNode only. Other types, including DataNode
    /// despite its m_speaker, return null. The ID must exist in the tree, because the dictionary
    /// indexer throws KeyNotFoundException for a missing key.
    /// </summary>
    public string GetSpeakerName(int nodeID)
    {
        if (nodeID < 0)
        {
            Debug.Log("Conversations::GetSpeakerName -- Invalid nodeID");
            return null;
        }

        System.Type nodeType = mConversationTree[nodeID].GetType();

        if (nodeType == typeof(DialogueNode))
        {
            return ((DialogueNode)mConversationTree[nodeID]).Speaker;
        }

        if (nodeType == typeof(ChoiceNode))
        {
            return ((ChoiceNode)mConversationTree[nodeID]).m_speaker;
        }

        return null;
    }

    /// <summary>
    /// Returns the exact runtime type. A missing ID throws from the dictionary indexer.
    /// </summary>
    public System.Type GetNodeTypeByID(int nodeID)
    {
        return mConversationTree[nodeID].GetType();
    }

    /// <summary>
    /// Uses exact type equality, so passing a base type returns false for nodes of derived types.
    /// Negative IDs return false without a lookup.
    /// </summary>
    public bool IsNodeOfType(int nodeID, System.Type type)
    {
        if (nodeID < 0)
        {
            Debug.Log("Conversation::IsNodeOfType -- Invalid nodeID");
            return false;
        }

        if (mConversationTree[nodeID].GetType() == type)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lists the seven node types whose next child is chosen by an action's outcome rather than by
    /// an index. BossNode and DataNode are not in the list, so GetNextNode follows their children
    /// by index.
    /// </summary>
    public bool IsActionNode(int nodeID)
    {
        if (nodeID < 0)
        {
            Debug.Log("Conversations::GetIsAction -- Invalid nodeID");
            return false;
        }

        ConversationNode node = mConversationTree[nodeID];

        if (node.GetType() == typeof(ItemNode))
        {
            return true;
        }

        if (node.GetType() == typeof(StatusNode))
        {
            return true;
        }

        if (node.GetType() == typeof(QuestNode))
        {
            return true;
        }

        if (node.GetType() == typeof(AnimationNode))
        {
            return true;
        }

        if (node.GetType() == typeof(BiasNode))
        {
            return true;
        }

        if (node.GetType() == typeof(CriticalBiasStatusNode))
        {
            return true;
        }

        if (node.GetType() == typeof(BiasEventNode))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The whitelist for cutscenes is DialogueNode plus five action types. ChoiceNode, DataNode,
    /// BossNode, CriticalBiasNode, CriticalBiasStatusNode and BiasEventNode make
    /// GetNextCutsceneNode end the cutscene.
    /// </summary>
    public bool IsNodeAllowedInCutscenes(int nodeID)
    {
        ConversationNode node = mConversationTree[nodeID];

        if (node.GetType() == typeof(DialogueNode))
        {
            return true;
        }

        if (node.GetType() == typeof(ItemNode))
        {
            return true;
        }

        if (node.GetType() == typeof(StatusNode))
        {
            return true;
        }

        if (node.GetType() == typeof(QuestNode))
        {
            return true;
        }

        if (node.GetType() == typeof(AnimationNode))
        {
            return true;
        }

        if (node.GetType() == typeof(BiasNode))
        {
            return true;
        }

        return false;
    }

    public int GetNextNode(int nodeID)
    {
        // Takes the first child. This suits dialogue and other single-exit nodes.
        return GetNextNode(nodeID, 0);
    }
    /// <summary>
    /// Advances one step and returns -1 to end the conversation. Each call on an action node runs
    /// its action again, for example a quest or bias activation, so call it once per step. Example:
    /// a choice node with children [12, 15] and choose 1 returns 15, and choose 2 returns -1.
    /// </summary>
    public int GetNextNode(int nodeID, int choose)
    {
        if (nodeID < 0)
        {
            Debug.Log("Conversations::GetNodeMainText -- Invalid nodeID");
            return -1;
        }
        List<int> children = mConversationTree[nodeID].Children;
        int returnNode = -1;

        if (IsActionNode(nodeID))
        {
            // A bias event node has one path forward. When DoAction returns false the conversation
            // ends with -1 instead of taking a second child, and mLastDialogNodeID is left
            // unchanged.
            if (mConversationTree[nodeID].GetType() == typeof(BiasEventNode))
            {
                if (((BiasEventNode)mConversationTree[nodeID]).DoAction())
                {
                    returnNode = children[0];
                }
                else
                {
                    returnNode = -1;
                }

                return returnNode;
            }

            // Success takes children[0] and failure takes children[1]. Any action node that can
            // fail therefore needs at least two children, and a successful one needs at least one.
            if (CompleteAction(nodeID))
            {
                returnNode = children[0];
            }
            else
            {
                returnNode = children[1];
            }
        }
        else if (choose < children.Count)
        {
            returnNode = children[choose];
        }
        else
        {
            returnNode = -1;
        }

        // Recorded after the child is picked, so that a following choice node can show this
        // dialogue as its prompt.
        if (mConversationTree[nodeID].GetType() == typeof (DialogueNode))
        {
            mLastDialogNodeID = nodeID;;
        }

        return returnNode;
    }

    /// <summary>
    /// Recursively runs and skips action nodes until it reaches a DialogueNode, returns that ID, or
    /// returns -1. For a DialogueNode passed in directly, no child is taken and the result is -1.
    /// Example: quest node 4 goes to item node 5, whose action fails and picks children[1] = 7, a
    /// DialogueNode, so 7 is returned. It does not update mLastDialogNodeID.
    /// </summary>
    public int GetNextCutsceneNode(int nodeID)
    {
        if (nodeID < 0)
        {
            Debug.Log("Conversations::GetNodeMainText -- Invalid nodeID");
            return -1;
        }

        // A node type outside the cutscene whitelist ends the cutscene with -1 rather than
        // throwing.
        if (!IsNodeAllowedInCutscenes(nodeID))
        {
            Debug.LogError("Cutscene Error:  Attempting to use node of type " + 
                mConversationTree[nodeID].GetType().ToString() + " in cutscene conversation " + 
                mName + ".  The cutscene will end at this node.");
            return -1;
        }

        List<int> children = mConversationTree[nodeID].Children;
        int returnNode = -1;

        if (IsActionNode(nodeID))
        {
            if (nodeID < 0)
            {
                Debug.Log("Conversations::GetNodeActions -- Invalid nodeID");
                return -1;
            }

            if (mConversationTree[nodeID].GetType() == typeof(BiasEventNode))
            {
                if (((BiasEventNode)mConversationTree[nodeID]).DoAction())
                {
                    returnNode = children[0];
                }
                else
                {
                    returnNode = -1;
                }

                if(returnNode != -1 && mConversationTree.ContainsKey(returnNode))
                {
                    if (mConversationTree[returnNode].GetType() == typeof(DialogueNode))
                        return returnNode;
                    else
                        return GetNextCutsceneNode(returnNode);
                }
                else
                {
                    return returnNode;
                }
            }

            // Same success and failure child rule as GetNextNode, so a failing action needs a
            // second child.
            if (CompleteAction(nodeID))
            {
                returnNode = children[0];
            }
            else
            {
                returnNode = children[1];
            }
        }

        // Dialogue nodes stop the recursion. Any other node reached is itself run as a cutscene
        // step, and a child ID missing from the tree ends the cutscene.
        if (returnNode != -1 && mConversationTree.ContainsKey(returnNode))
        {
            if (mConversationTree[returnNode].GetType() == typeof(DialogueNode))
                return returnNode;
            else
                return GetNextCutsceneNode(returnNode);
        }

        return -1;
    }

    // for when a character speaks, they look at who they are talking too
    public void PerformCharacterResponseToNode(int nextNodeID)
    {
        // Does nothing for -1, for unknown IDs, or while the conversation editor runs, because the
        // editor animates speakers itself.
        if (nextNodeID != -1 && mConversationTree.ContainsKey(nextNodeID))
        {
            if (ConversationEditor.EditorRunning)
            {
                return;
            }
            if (m_character)
            {
                // The queried state is reused so that the choice-node check below sees an
                // animation started in this same call.
                bool isPlayingTalkingAnim = m_character.IsPlayingTalkingAnimation();
                // it is safer to keep track and set it to true in here than call the function again
                if (!IsNodeOfType(nextNodeID, typeof(ChoiceNode)) && !IsNodeOfType(nextNodeID, typeof(AnimationNode)) 
                    && !isPlayingTalkingAnim && !m_character.m_disableConversationAnimations)
                {
                    m_character.PlayTalkingAnimation();
                    isPlayingTalkingAnim = true;
                }

                // At a choice node the NPC stops its custom animation while the player picks, but
                // only if the talking animation was playing.
                if (IsNodeOfType(nextNodeID, typeof(ChoiceNode)))
                {
                    if (isPlayingTalkingAnim)
                    {
                        m_character.StopCustomAnimation();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces both chains directly. It does not touch the override flag, so a later restore still
    /// brings back the pair saved by the last override.
    /// </summary>
    public void SetConversationActions(GameActionChainActions intro, GameActionChainActions outro)
    {
        m_introGameObject = intro;
        m_outroGameObject = outro;
    }

    /// <summary>
    /// Saves the current pair and installs the new one. Calling it twice before a restore
    /// overwrites the saved pair with the first override, so the restore returns to that override,
    /// not to the original.
    /// </summary>
    public void OverrideConversationActions(GameActionChainActions intro, GameActionChainActions outro)
    {
        m_introOutroOverridden = true;

        m_overriddenIntroGameObject = m_introGameObject;
        m_overriddenOutroGameObject = m_outroGameObject;

        SetConversationActions(intro, outro);
    }

    /// <summary>
    /// Puts back the pair saved by OverrideConversationActions and clears the flag. Without an
    /// active override it does nothing.
    /// </summary>
    public void RestoreOverridenConversationActions()
    {
        if (m_introOutroOverridden == true)
        {
            m_introGameObject = m_overriddenIntroGameObject;
            m_outroGameObject = m_overriddenOutroGameObject;
            m_introOutroOverridden = false;
        }
    }

    /// <summary>
    /// Returns the current intro chain, which is null when none was set.
    /// </summary>
    public GameActionChainActions GetConversationIntroActions()
    {
        if (m_introGameObject != null)
        {
            return m_introGameObject;
        }
        return null;
    }

    /// <summary>
    /// Returns the current outro chain, which is null when none was set.
    /// </summary>
    public GameActionChainActions GetConversationOutroActions()
    {
        if (m_outroGameObject != null)
        {
            return m_outroGameObject;
        }
        return null;
    }

    public void SetConversationResource(ConversationResource conversationResource)
    {
        m_conversationResource = conversationResource;
    }

    /// <summary>
    /// Static, so it closes the shared conversation UI no matter which conversation is active. No
    /// node state here is reset.
    /// </summary>
    public static void ForceSkipConversation()
    {
        InGameConversationUIController.Instance.Close();
    }



    /// <summary>
    /// Looks up the clip for this node in the conversation resource. It returns true only when a
    /// clip was found and sent to MusicManager. -1 returns false without a lookup, and a missing
    /// resource is logged and returns false.
    /// </summary>
    public bool PlayVoiceOver(int nodeID)
    {
        if (nodeID == -1)
        {
            return false;
        }

        if (!m_conversationResource)
        {
            Debug.Log("m_conversationResources is null");
            return false;
        }
        AudioClip ac = m_conversationResource.GetAudioClipByID(nodeID);
        if (ac != null)
        {
            MusicManager.PlayVoiceOver(ac);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs a node's action and returns the outcome that picks the branch in GetNextNode and
    /// GetNextCutsceneNode. Quest, bias and animation nodes always report success after running.
    /// Item, status, critical bias status, boss and bias event nodes return their check result. Any
    /// other type returns true with no action.
    /// </summary>
    public bool CompleteAction(int nodeID)
    {
        if (nodeID < 0)
        {
            Debug.Log("Conversations::GetNodeActions -- Invalid nodeID");
            return false;
        }
    
        ConversationNode node = mConversationTree[nodeID];
        var conversationNodeType = node.GetType();
        if (conversationNodeType == typeof(ItemNode))
        {
            return ((ItemNode)mConversationTree[nodeID]).DoItemNodeAction();
        }
        if (conversationNodeType == typeof(StatusNode))
        {
            // Status checks receive this conversation's GameObject, while the boss branch below
            // receives the owning Character's GameObject.
            return ((StatusNode)mConversationTree[nodeID]).CheckAction(gameObject);
        }

        if (conversationNodeType == typeof(CriticalBiasStatusNode))
        {
            return ((CriticalBiasStatusNode)mConversationTree[nodeID]).CheckStatus();
        }
        if (conversationNodeType == typeof(QuestNode))
        {
            ((QuestNode)mConversationTree[nodeID]).DoAction();
            return true;
        }

        if (conversationNodeType == typeof(BiasNode))
        {
            ((BiasNode)mConversationTree[nodeID]).ActivateBias();
            return true;
        }
        if (conversationNodeType == typeof(BossNode))
        {
            // GetNextNode and GetNextCutsceneNode never reach this branch, because IsActionNode
            // does not list BossNode. It runs only when CompleteAction is called directly.
            return ((BossNode)mConversationTree[nodeID]).CheckAction(m_character.gameObject);
        }
        if (conversationNodeType == typeof(AnimationNode))
        {
            ((AnimationNode)mConversationTree[nodeID]).DoAction();
            return true;
        }

        if (conversationNodeType == typeof(BiasEventNode))
        {
            return ((BiasEventNode)mConversationTree[nodeID]).DoAction();
        }
        return true;
    }

    /// <summary>
    /// Returns the choice labels of a ChoiceNode. Any other node type yields a new empty list, and
    /// a choice node with no children also yields an empty list. Negative IDs return null, so
    /// callers must handle both null and empty results.
    /// </summary>
    public List<string> GetOptionText(int parentNodeID)
    {
        if (parentNodeID < 0)
        {
            Debug.Log("Conversations::GetChildOptionText -- Invalid parentNodeID");
            return null;
        }

        List<string> choices = new List<string>();
        ConversationNode node = mConversationTree[parentNodeID];

        List<int> children = node.Children;
        if (mConversationTree[parentNodeID].GetType() != typeof(ChoiceNode))
        {
            return choices;
        }

        if (children.Count > 0)
        {
            choices = ((ChoiceNode)node).m_choices;
        }

        return choices;
    }

    /// <summary>
    /// Only boss nodes count. The selected item is deselected on every failure, and the shared flag
    /// is set once failedBossAttempts has reached mNumFailsAllowed. With mNumFailsAllowed 0, the
    /// first failure already sets s_failed.
    /// </summary>
    public void FailedAttempt(int nodeID)
    {
        if (mConversationTree[nodeID].GetType() == typeof(BossNode))
        {
            ((BossNode)mConversationTree[nodeID]).DeselectItem();
            if (failedBossAttempts >= mNumFailsAllowed)
            {
                s_failed = true;
            }
            else
            {
                s_failed = false;
                failedBossAttempts++;
            }
        }
    }

    /// <summary>
    /// Clears the flag shared by every conversation, not just this one.
    /// </summary>
    public static void ResetFailState()
    {
        s_failed = false;
    }

    /// <summary>
    /// Reports the shared flag set by FailedAttempt on any conversation.
    /// </summary>
    public static bool FailedConversation()
    {
        return s_failed;
    }

    /// <summary>
    /// Undoes the conversation's hold on a character: it stops the player turning, restores state
    /// and pathing, resets orientation, clears m_inConversation and turns root motion back on. Only
    /// non-generic characters record the spoken-to state. A null character returns before the
    /// player is touched.
    /// </summary>
    public void ReleaseCharacterFromConversation(Character character)
    {
        if (character == null)
        {
            return;
        }
        Quest.playerCharacter.StopTurning();
        
        if (character.isGeneric)
        {
            character.ChangeCharacterStateBack();

            // The character must have a NavMeshAgent. If its path survived the conversation, the
            // agent resumes and the state is set to Walking.
            if (character.gameObject.GetComponent<NavMeshAgent>().hasPath)
            {
                character.gameObject.GetComponent<NavMeshAgent>().isStopped = false;

                character.SetCharacterState(CharacterState.Walking);
            }
        }
        else
        {
            // A Custom state is kept as is. Only a StandTalk animation on this conversation's own
            // Character is stopped, and that check uses m_character, not the character argument.
            if (character.GetCharacterState() != CharacterState.Custom)
            {
                character.ChangeCharacterStateBack();
            }
            else
            {
                if (m_character.IsPlayingCustomAnimation(ActionAnimation.StandTalk))
                {
                    character.StopCustomAnimation();
                }
            }

            if (character.gameObject.GetComponent<NavMeshAgent>().hasPath)
            {
                character.gameObject.GetComponent<NavMeshAgent>().isStopped = false;

                character.SetCharacterState(CharacterState.Walking);
            }

            // Sets the in-memory flag and the StateManager entry together, so GetStartingIndex
            // picks mContinueNode both now and after Start reloads it. The key must stay built the
            // same way as in Start.
            m_character.mSpokenToo = true;
            StateManager.SetSpokenToState(m_character.gameObject.name + m_character.mDisplayName + mName);
        }

        // Characters flagged as not moving when talked to keep their current facing.
        if (!character.m_doesNotMoveWhenTalkedTo)
        {
            character.ReturnToDefaultOrientation();
        }

        character.m_inConversation = false;

        Animator anim = character.GetComponent<Animator>();

        if (anim != null)
        {
            anim.applyRootMotion = true;
        }
    }

    /// <summary>
    /// Packs the persistent settings and a flattened node list into ConversationSaveData.
    /// failedBossAttempts, mLastDialogNodeID and Primary are not written.
    /// </summary>
    public override object GetSaveData()
    {
        ConversationSaveData saveData = new ConversationSaveData();
        
        saveData._data.StartNode = mStartNode;
        saveData._data.ContinueNode = mContinueNode;
        saveData._data.ConversationTree = ConvertConversationNodetoXMLDataNode();
        saveData._data.Type = mType;
        saveData._data.DirPath = mDirPath;
        saveData._data.Name = mName;
        saveData._data.NumberOfFailsAllowed = mNumFailsAllowed;
        return saveData;
    }

    /// <summary>
    /// The argument must be a ConversationSaveData, or the cast throws InvalidCastException.
    /// Loading replaces the whole node tree.
    /// </summary>
    public override void LoadSaveData(object toLoad)
    {
        ConversationSaveData loadedData = (ConversationSaveData)toLoad;
        mName = loadedData._data.Name;
        mType = loadedData._data.Type;
        mDirPath = loadedData._data.DirPath;
        // Only Cutscene survives as is; every other stored type is normalised to Dialogue. For
        // example, a saved type other than Cutscene loads back as Dialogue.
        if (mType != ConversationType.Cutscene)
        {
            mType = ConversationType.Dialogue;
        }
        mStartNode = loadedData._data.StartNode;
        mContinueNode = loadedData._data.ContinueNode;
        mNumFailsAllowed = loadedData._data.NumberOfFailsAllowed;
        ConvertXMLDataNodetoConversationNode(loadedData._data.ConversationTree);
    }

    /// <summary>
    /// Builds a new node for each record according to its NodeType, then swaps in the finished
    /// dictionary. A duplicate Id makes Dictionary.Add throw ArgumentException before the swap, so
    /// the old tree stays in place. Records with a NodeType not handled below are dropped without
    /// notice.
    /// </summary>
    public void ConvertXMLDataNodetoConversationNode(List<XMLDataNode> xmlDataNodes)
    {
        Dictionary<int, ConversationNode> returnSet = new Dictionary<int, ConversationNode>();

        foreach (XMLDataNode node in xmlDataNodes)
        {
            switch (node.NodeType)
            {
                case ConversationNodeTypes.Dialogue:
                    // Nodes are ScriptableObject instances, so they must be created through
                    // CreateInstance rather than with new.
                    DialogueNode newDia = ScriptableObject.CreateInstance<DialogueNode>();
                    newDia.ID = node.Id;
                    newDia.Position = node.Position;
                    newDia.Children = node.Children;
                    newDia.Parents = node.Parents;
                    newDia.Note = node.Note;
                    newDia.Label = node.Label;
                    newDia.Dialogue = node.Dialogue;
                    newDia.Speaker = node.Speaker;
                    returnSet.Add(newDia.ID, newDia);
                    break;
                case ConversationNodeTypes.Data:
                    Debug.Log("Getting data out of xml for data node, key equals " + node.Key);
                    DataNode datNode = ScriptableObject.CreateInstance<DataNode>();
                    datNode.ID = node.Id;
                    datNode.Position = node.Position;
                    datNode.Children = node.Children;
                    datNode.Parents = node.Parents;
                    datNode.Note = node.Note;
                    datNode.Label = node.Label;
                    Debug.Log(node.Key);
                    datNode.m_key = node.Key;
                    // The record's Dialogue field carries a data node's question, and its Speaker
                    // field carries the speaker.
                    datNode.m_question = node.Dialogue;
                    datNode.m_speaker = node.Speaker;
                    returnSet.Add(datNode.ID, datNode);
                    break;
                case ConversationNodeTypes.Item:
                    ItemNode newItem = ScriptableObject.CreateInstance<ItemNode>();
                    newItem.ID = node.Id;
                    newItem.Position = node.Position;
                    newItem.Children = node.Children;
                    newItem.Parents = node.Parents;
                    newItem.Note = node.Note;
                    newItem.Label = node.Label;
                    newItem.m_dialogue = node.Dialogue;
                    newItem.m_action = node.Action;
                    newItem.m_actionName = node.ActionName;
                    returnSet.Add(newItem.ID, newItem);
                    break;
                case ConversationNodeTypes.Quest:
                    QuestNode newQuest = ScriptableObject.CreateInstance<QuestNode>();
                    newQuest.ID = node.Id;
                    newQuest.Position = node.Position;
                    newQuest.Children = node.Children;
                    newQuest.Parents = node.Parents;
                    newQuest.Note = node.Note;
                    newQuest.Label = node.Label;
                    newQuest.Action = node.Action;
                    newQuest.ActionName = node.ActionName;
                    returnSet.Add(newQuest.ID, newQuest);
                    break;
                case ConversationNodeTypes.Animation:
                    AnimationNode animNode = ScriptableObject.CreateInstance<AnimationNode>();
                    animNode.ID = node.Id;
                    animNode.Position = node.Position;
                    animNode.Children = node.Children;
                    animNode.Parents = node.Parents;
                    animNode.Note = node.Note;
                    animNode.Label = node.Label;
                    // ActionName carries the animation name for animation nodes.
                    animNode.animationToPlay = node.ActionName;
                    animNode.isPlayer = node.isPlayer;
                    returnSet.Add(animNode.ID, animNode);
                    break;
                case ConversationNodeTypes.Status:
                    StatusNode newStatus = ScriptableObject.CreateInstance<StatusNode>();
                    newStatus.ID = node.Id;
                    newStatus.Position = node.Position;
                    newStatus.Children = node.Children;
                    newStatus.Parents = node.Parents;
                    newStatus.Note = node.Note;
                    newStatus.Label = node.Label;
                    newStatus.Action = node.Action;
                    newStatus.CheckState = node.CheckState;
                    newStatus.ActionName = node.ActionName;
                    returnSet.Add(newStatus.ID, newStatus);
                    break;
                case ConversationNodeTypes.Choice:
                    ChoiceNode newChoice = ScriptableObject.CreateInstance<ChoiceNode>();
                    newChoice.ID = node.Id;
                    newChoice.Position = node.Position;
                    newChoice.Children = node.Children;
                    newChoice.Parents = node.Parents;
                    newChoice.Note = node.Note;
                    newChoice.Label = node.Label;
                    newChoice.m_speaker = node.Speaker;
                    newChoice.m_choices = node.Choices;
                    returnSet.Add(newChoice.ID, newChoice);
                    break;
                case ConversationNodeTypes.Bias:
                    BiasNode biasNode = ScriptableObject.CreateInstance<BiasNode>();
                    biasNode.ID = node.Id;
                    biasNode.Position = node.Position;
                    biasNode.Children = node.Children;
                    biasNode.Parents = node.Parents;
                    biasNode.Note = node.Note;
                    biasNode.Label = node.Label;
                    biasNode.m_biasName = node.BiasName;
                    returnSet.Add(biasNode.ID, biasNode);
                    break;
                case ConversationNodeTypes.CriticalBias:
                    CriticalBiasNode criticalNode = ScriptableObject.CreateInstance<CriticalBiasNode>();
                    criticalNode.ID = node.Id;
                    criticalNode.Position = node.Position;
                    criticalNode.Children = node.Children;
                    criticalNode.Parents = node.Parents;
                    criticalNode.Note = node.Note;
                    criticalNode.Label = node.Label;
                    // Critical bias nodes reuse the BiasName field that plain bias nodes also use.
                    criticalNode.m_criticalBiasName = node.BiasName;
                    returnSet.Add(criticalNode.ID, criticalNode);
                    break;
                case ConversationNodeTypes.Boss:
                    BossNode newBoss = ScriptableObject.CreateInstance<BossNode>();
                    newBoss.ID = node.Id;
                    newBoss.Position = node.Position;
                    newBoss.Children = node.Children;
                    newBoss.Parents = node.Parents;
                    newBoss.Note = node.Note;
                    newBoss.Label = node.Label;
                    newBoss.m_dialogue = node.Dialogue;
                    newBoss.m_bossNodeType = node.BossType;

                    // ActionName holds the item for item battles. Any other battle type puts it
                    // into m_bias.
                    if (newBoss.m_bossNodeType == BossBattleType.Item)
                    {
                        newBoss.m_item = node.ActionName;
                    }
                    else // Boss battle type is bias...
                    {
                        newBoss.m_bias = node.ActionName;
                    }

                    returnSet.Add(newBoss.ID, newBoss);
                    break;
                case ConversationNodeTypes.CriticalBiasStatus:
                    CriticalBiasStatusNode criticalStatusNode = ScriptableObject.CreateInstance<CriticalBiasStatusNode>();
                    criticalStatusNode.ID = node.Id;
                    criticalStatusNode.Position = node.Position;
                    criticalStatusNode.Children = node.Children;
                    criticalStatusNode.Parents = node.Parents;
                    criticalStatusNode.Note = node.Note;
                    criticalStatusNode.Label = node.Label;
                    criticalStatusNode.CriticalBiasName = node.CriticalBiasToCheck;
                    criticalStatusNode.StateToMatch = node.CriticalBiasStateToMatch;
                    returnSet.Add(criticalStatusNode.ID, criticalStatusNode);
                    break;
                case ConversationNodeTypes.BiasEvent:
                    BiasEventNode biasEventNode = ScriptableObject.CreateInstance<BiasEventNode>();
                    biasEventNode.ID = node.Id;
                    biasEventNode.Position = node.Position;
                    biasEventNode.Children = node.Children;
                    biasEventNode.Parents = node.Parents;
                    biasEventNode.Note = node.Note;
                    biasEventNode.Label = node.Label;
                    biasEventNode.BiasEventName = node.BiasEventName;
                    biasEventNode.EventType = node.BiasEventType;
                    returnSet.Add(biasEventNode.ID, biasEventNode);
                    break;
            }
        }

        mConversationTree = returnSet;
    }

    /// <summary>
    /// The inverse of ConvertXMLDataNodetoConversationNode. Common fields are copied first, then
    /// type-specific ones are mapped into the shared record fields, such as Dialogue, ActionName
    /// and BiasName. A new node type needs a case in both switches.
    /// </summary>
    public List<XMLDataNode> ConvertConversationNodetoXMLDataNode()
    {
        Debug.Log("Is this ever called");
        List<XMLDataNode> returnSet = new List<XMLDataNode>();
        foreach (KeyValuePair<int, ConversationNode> node in mConversationTree)
        {
            XMLDataNode newDataNode;
            newDataNode = new XMLDataNode();

            newDataNode.Id = node.Value.ID;
            newDataNode.Position = node.Value.Position;
            newDataNode.Children = node.Value.Children;
            newDataNode.Parents = node.Value.Parents;
            newDataNode.Note = node.Value.Note;
            newDataNode.Label = node.Value.Label;

            // GetType().ToString() returns the namespace-qualified name, so these string cases
            // match only types in the global namespace. Unmatched nodes are still added, with only
            // the common fields filled.
            switch (node.Value.GetType().ToString())
            {
                case "DialogueNode":
                    DialogueNode getDialNode = (DialogueNode)node.Value;
                    newDataNode.NodeType = ConversationNodeTypes.Dialogue;
                    newDataNode.Dialogue = getDialNode.Dialogue;
                    newDataNode.Speaker = getDialNode.Speaker;
                    break;
                case "DataNode":
                    DataNode getDataNode = (DataNode)node.Value;
                    newDataNode.NodeType = ConversationNodeTypes.Data;
                    newDataNode.Dialogue = getDataNode.m_question;
                    newDataNode.Speaker = getDataNode.m_speaker;
                    newDataNode.Key = getDataNode.m_key;
                    break;
                case "ChoiceNode":
                    ChoiceNode getChoiceNode = (ChoiceNode)node.Value;
                    newDataNode.NodeType = ConversationNodeTypes.Choice;
                    newDataNode.Choices = getChoiceNode.m_choices;
                    newDataNode.Speaker = getChoiceNode.m_speaker;
                    break;
                case "ItemNode":
                    ItemNode getItemNode = (ItemNode)node.Value;
                    newDataNode.NodeType = ConversationNodeTypes.Item;
                    newDataNode.Dialogue = getItemNode.m_dialogue;
                    newDataNode.Action = getItemNode.m_action;
                    newDataNode.ActionName = getItemNode.m_actionName;
                    break;
                case "StatusNode":
                    StatusNode getStatusNode = (StatusNode)node.Value;
                    newDataNode.NodeType = ConversationNodeTypes.Status;
                    newDataNode.Action = getStatusNode.Action;
                    newDataNode.CheckState = getStatusNode.CheckState;
                    newDataNode.ActionName = getStatusNode.ActionName;
                    break;
                case "QuestNode":
                    QuestNode getQuestNode = (QuestNode)node.Value;
                    newDataNode.NodeType = ConversationNodeTypes.Quest;
                    newDataNode.Action = getQuestNode.Action;
                    newDataNode.ActionName = getQuestNode.ActionName;
                    break;
                case "AnimationNode":
                    AnimationNode getAnimationNode = (AnimationNode)node.Value;
                    newDataNode.NodeType = ConversationNodeTypes.Animation;
                    newDataNode.ActionName = getAnimationNode.animationToPlay;
                    newDataNode.isPlayer = getAnimationNode.isPlayer;
                    break;
                case "BiasNode":
                    BiasNode getBiasNode = (BiasNode)node.Value;
                    newDataNode.NodeType = ConversationNodeTypes.Bias;
                    newDataNode.BiasName = getBiasNode.m_biasName;
                    break;
                case "CriticalBiasNode":
                    CriticalBiasNode getCriticalNode = (CriticalBiasNode)node.Value;
                    newDataNode.NodeType = ConversationNodeTypes.CriticalBias;
                    newDataNode.BiasName = getCriticalNode.m_criticalBiasName;
                    break;
                case "BossNode":
                    BossNode getBossNode = (BossNode)node.Value;
                    newDataNode.NodeType = ConversationNodeTypes.Boss;
                    newDataNode.Dialogue = getBossNode.m_dialogue;
                    newDataNode.BossType = getBossNode.m_bossNodeType;
                    // Mirrors the loader: the boss item or bias name goes into ActionName
                    // according to the battle type.
                    if (getBossNode.m_bossNodeType == BossBattleType.Item)
                    {
                        newDataNode.ActionName = getBossNode.m_item;
                    }
                    else // Boss battle type is bias...
                    {
                        newDataNode.ActionName = getBossNode.m_bias;
                    }
                    break;
                case "CriticalBiasStatusNode":
                    CriticalBiasStatusNode getCriticalStatusNode = (CriticalBiasStatusNode)node.Value;
                    newDataNode.NodeType = ConversationNodeTypes.CriticalBiasStatus;
                    newDataNode.CriticalBiasToCheck = getCriticalStatusNode.CriticalBiasName;
                    newDataNode.CriticalBiasStateToMatch = getCriticalStatusNode.StateToMatch;
                    break;
                case "BiasEventNode":
                    BiasEventNode getBiasEventNode = (BiasEventNode)node.Value;
                    newDataNode.NodeType = ConversationNodeTypes.BiasEvent;
                    newDataNode.BiasEventName = getBiasEventNode.BiasEventName;
                    newDataNode.BiasEventType = getBiasEventNode.EventType;
                    break;
            }
            returnSet.Add(newDataNode);
        }

        return returnSet;
    }

    /// <summary>
    /// Tells the save system which type LoadSaveData expects to receive.
    /// </summary>
    public override System.Type GetSaveDataType()
    {
        return typeof(ConversationSaveData);
    }

    /// <summary>
    /// Used as this system's name for saving, taken from the conversation name.
    /// </summary>
    public override string GetName()
    {
        return mName;
    }
}



/// <summary>
/// Container that wraps the conversation's save fields in a single struct.
/// </summary>
public class ConversationSaveData
{
    public ConversationData _data;

    /// <summary>
    /// A struct, so copying _data copies the fields, but ConversationTree is still a shared list
    /// reference.
    /// </summary>
    public struct ConversationData
    {
        public string Name;
        public string Primary;
        public ConversationType Type;
        public string DirPath;
        public int StartNode;
        public int ContinueNode;
        public int NumberOfFailsAllowed;
        public List<XMLDataNode> ConversationTree;
    }

    /// <summary>
    /// Leaves _data at its defaults, so ConversationTree is null until it is assigned.
    /// </summary>
    public ConversationSaveData()
    {

    }

    /// <summary>
    /// ConversationTree must already be assigned. A freshly constructed instance has it null, and
    /// Add would throw.
    /// </summary>
    public void AddXMLDataNode(XMLDataNode node)
    {
        _data.ConversationTree.Add(node);
    }

    /// <summary>
    /// Resets a record by ref to a blank dialogue node with empty strings and new lists, and it
    /// works whether XMLDataNode is a struct or a class. Key, isPlayer, BiasEventName and
    /// BiasEventType are not reset and keep their previous values.
    /// </summary>
    public static void InitializeXMLNode(ref XMLDataNode node)
    {
        node.Id = 0;
        node.NodeType = ConversationNodeTypes.Dialogue;
        node.Dialogue = "";
        node.Speaker = "";
        node.Note = "";
        node.CheckState = ObjectiveState.None;
        node.Choices = new List<string>();
        node.Position = new Vector2(0, 0);
        node.Children = new List<int>();
        node.Parents = new List<int>();
        node.Action = Actions.None;
        node.ActionName = "";
        node.BiasName = "";
        node.Label = "";
        node.CriticalBiasToCheck = "";
        node.CriticalBiasStateToMatch = "";
        node.BossType = BossBattleType.Item;
    }
}
