using UnityEngine;

public class QuestNode : ConversationNode
{
    // Holds whichever action we want to take for this QuestNode
    //1. DoAction()
    public Actions Action
    {
        get;
        set;
    }
    // The name of the objective we want to be interacting with for this node
    //2. BroadCast Message with quest name
    public string ActionName
    {
        get;
        set;
    }
    public void DoAction()
    {
        if (ConversationEditor.EditorRunning)
        {
            return;
        }
        //1. Check action state
        switch (Action)
        {
            //a. If were setting objective state, update objective
            case Actions.StartObjective:
                {
                    Messenger<string>.Broadcast("UnlockObjective", ActionName);
                    break;
                }
            //b. if were checking objective state, check if objective in proper state
            case Actions.FinishObjective:
                {
                    Messenger<string>.Broadcast("CompleteObjective", ActionName);
                    break;
                }
        }
    }
}
