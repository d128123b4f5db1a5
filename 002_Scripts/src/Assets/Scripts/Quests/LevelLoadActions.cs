/*
 * Runs scene setup when a level-load message carries a quest name. Each quest entry whose name
 * matches runs its actions, and every other entry switches off its listed objects. After that the
 * default actions run, followed by the quest manager's bias-event intro actions. Listening starts
 * in Awake and stops in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelLoadActions : MonoBehaviour
{
    public List<GameAction> defaultActions;
    public List<QuestLevelLoadActions> questActions;

    public bool ForceExecute;

    void Awake()
    {
        Messenger<string>.AddListener("LevelLoadActions", OnExecuteLevelLoadActions);
    }

    private void OnDestroy()
    {        
        Messenger<string>.RemoveListener("LevelLoadActions", OnExecuteLevelLoadActions);
    }

    private void Update()
    {
        // Cleared before running, so one tick of the inspector toggle triggers exactly one pass.
        if(ForceExecute)
        {
            ForceExecute = false;
            OnExecuteLevelLoadActions("");
        }
    }

    private void OnExecuteLevelLoadActions(string quest)
    {
        foreach (QuestLevelLoadActions action in questActions)
        {
            if(action.questName.Equals(quest))
            {
                foreach (GameAction gameAction in action.actions)
                {
                    gameAction.Execute();
                }
            }
            else
            {
                if(action.objectsToKeepActive.Count > 0)
                {
                    foreach (GameObject go in action.objectsToKeepActive)
                        go.SetActive(false);
                }
            }
        }

        foreach (GameAction action in defaultActions)
            action.Execute();

        QuestManager.ExecuteBiasEventIntroActions();
    }
}
