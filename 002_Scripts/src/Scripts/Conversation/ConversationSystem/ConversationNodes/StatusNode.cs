using UnityEngine;

public class StatusNode : ConversationNode
{

    // Holds whichever action we want to take for this StatusNode
    //2. CheckObjectiveState()
    public Actions Action
    {
        get;
        set;
    }

    // The objective state we want to check for while handling this status node
    public ObjectiveState CheckState
    {
        get;
        set;
    }

    // The name of the item/objefct we want to get the state of (Maybe not the best name for this variable but it will do for now)
    //1. CheckItemState()
    public string ActionName
    {
        get;
        set;
    }

    public bool CheckAction(GameObject conversationGameObject)
    {
        //1. Check action state
        switch (Action)
        {
            case Actions.CheckItem: //1. CheckItemState
                {
                    //a. If we want to check if the player has an item
                    return InventoryManager.m_singleton.HasItem(ActionName);
                }
            case Actions.CheckBias: //2. CheckBiasStatus
                {
                    // b. If we want to know whether we have seen a certain bias
                    return BiasManager.m_singleton.CheckIfEncounteredBias(ActionName);
                }
            case Actions.CheckObjective:
                {
                    if (ConversationEditor.EditorRunning)
                    {
                        return false;
                    }
                    if (QuestManager.GetActiveQuest().GetObjectiveState(ActionName) == CheckState || 
                        //Check player prefs incase the quest was finished/started in a previous session and this dialogue is called before the
                        //Proper objective state fro the quest has been set
                        (QuestObjective.ObjectiveStoredInPlayerPrefs(ActionName) && QuestObjective.GetObjectiveStateFromPlayerPrefs(ActionName) == CheckState))
                    {
                        return true;
                    }
                    return false;
                }
            case Actions.CheckIfAlreadySpokenTo:
                {
                    Character characterComponent = conversationGameObject.GetComponent<Character>();
                    return characterComponent != null && characterComponent.mSpokenToo;
                }
            // check conditions for failed conversations
            case Actions.CheckFailState:
                {
                    return Conversation.FailedConversation();
                }
            default:
                {
                    return false;
                }
        }
    }
}
