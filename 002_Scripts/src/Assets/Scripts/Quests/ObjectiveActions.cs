/*
 * Ties one named objective to lists of game actions, which run when unlock, completion,
 * non-completion or scene-revisit messages carry that objective's name. Each handler compares the
 * broadcast name exactly and ignores the rest, so several instances can listen at once for
 * different objectives. Once revisit actions have run, this instance drops all later completion
 * messages.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveActions : MonoBehaviour
{
    public string objectiveName;
    public List<GameAction> unlockActions;
    public List<GameAction> notCompletedActions;
    public List<GameAction> completedActions;
    public List<GameAction> m_revisitSceneActions;

    // There were some erroneous conditions being met that caused this to execute 
    // twice.  This seemed like the best solution.
    private bool m_revisitActionsExecuted = false;

    void Awake()
    {
        DebugEx.Log("Start Objective Action: " + name);
        Messenger<string>.AddListener("UnlockActions", OnUnlockObjective);
        Messenger<string>.AddListener("CompleteActions", OnCompleteObjective);
        Messenger<string>.AddListener("NotCompleteActions", OnObjectiveNotComplete);
        Messenger<string>.AddListener("Scene_Revisit_Actions", OnRevisitScene);
    }

    private void OnDestroy()
    {
        DebugEx.Log("Destroy Objective Action: " + name);
        Messenger<string>.RemoveListener("UnlockActions", OnUnlockObjective);
        Messenger<string>.RemoveListener("CompleteActions", OnCompleteObjective);
        Messenger<string>.RemoveListener("NotCompleteActions", OnObjectiveNotComplete);
        Messenger<string>.RemoveListener("Scene_Revisit_Actions", OnRevisitScene);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnUnlockObjective(string objName)
    {
        // Exact, case-sensitive match; a null message name throws here.
        if (objName.Equals(objectiveName))
        {
            DebugEx.Log(name + " Unlock message: " + objName);
            foreach (GameAction action in unlockActions)
                action.Execute();
        }
    }

    private void OnCompleteObjective(string objName)
    {
        // Checked before the name, so after a revisit run this instance skips completion actions
        // for every objective name, not just its own.
        if (m_revisitActionsExecuted)
        {
            return;
        }
        if (objName.Equals(objectiveName))
        {
            DebugEx.Log(name + " Complete message: " + objName);
            foreach (GameAction action in completedActions)
                action.Execute();
        }
    }

    private void OnObjectiveNotComplete(string objName)
    {
        // Unlike completion, this handler is not blocked by an earlier revisit.
        if (objName.Equals(objectiveName))
        {
            DebugEx.Log(name + " Objective Not Complete message: " + objName);
            foreach (GameAction action in notCompletedActions)
                action.Execute();
        }
    }

    private void OnRevisitScene(string objName)
    {
        if (objName.Equals(objectiveName))
        {
            DebugEx.Log(name + " Revisit Scene message: " + objName);
            foreach (GameAction action in m_revisitSceneActions)
            {
                action.Execute();
                // The flag is set inside the loop, so an empty revisit list leaves completion
                // actions allowed.
                m_revisitActionsExecuted = true;
            }
        }
    }
}
