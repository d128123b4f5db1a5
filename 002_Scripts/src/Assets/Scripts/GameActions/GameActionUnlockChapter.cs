/*
 * Moves a quest from Locked to NotStarted, reading the quest name from the Quest component on
 * m_questPrefab.
 */
using UnityEngine;

public class GameActionUnlockChapter : GameAction
{
    public GameObject m_questPrefab;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    override public void Execute()
    {
        if (m_questPrefab == null)
        {
            // Without a prefab, the action is marked done but returns before base.Execute.
            Debug.LogError("GameActionUnlockChapter::Execute -- Quest prefab not set on this game action");
            hasExecuted = true;
            hasFinished = true;
            return;
        }

        Quest q = m_questPrefab.GetComponent<Quest>();

        if (q)
        {
            // Quests in any other state are left as they are, so running this again never moves a
            // started quest back.
            if (QuestManager.GetQuestState(q.questName) == QuestState.Locked)
            {
                QuestManager.SetQuestState(q.questName, QuestState.NotStarted);
            }
        }
        else
        {
            Debug.LogError("GameActionUnlockChapter::Execute -- No quest information could be found on QuestPrefab GameObject " + m_questPrefab.name);
        }

        hasExecuted = true;
        hasFinished = true;
        base.Execute();
    }
}
