/*
 * Shows or hides the quest objective indicator on a target object, as m_showIndicator says. Start
 * looks up an NPC spawner and an interactable item on m_questObject. When a spawner is found,
 * Execute uses the spawner's character and ignores the item. Otherwise it uses the item. Execute
 * marks the action executed and finished once it has acted, or once it has logged that the target
 * is not flagged for the quest.
 */
using UnityEngine;

public class GameActionShowQuestIndicator : GameAction
{
    public bool m_showIndicator = false;
    public GameObject m_questObject;

    private GameActionSpawnNPC m_npcSpawner;
    private InteractableItem m_interactableItem;

    // Use this for initialization
    void Start()
    {
        // Without a target, the GameObject carrying this action is destroyed.
        if (m_questObject == null)
        {
            Debug.LogError("GameActionShowNPCQuestIndicator \'" + this.name + "\' does not have an set. This GameAction will not run.");
            GameObject.Destroy(this.gameObject);
            return;
        }

        m_npcSpawner = m_questObject.GetComponent<GameActionSpawnNPC>();
        m_interactableItem = m_questObject.GetComponent<InteractableItem>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    override public void Execute()
    {
        if (m_npcSpawner != null)
        {
            // If the spawner has not produced a character yet, neither flag is set, so the action
            // stays unexecuted and unfinished.
            Character npc = m_npcSpawner.getCharacter();
            if (npc != null)
            {
                //Display error if the character has not been marked as important for quest
                if (npc.questObjectiveFlagged)
                {
                    npc.DisplayQuestObjectiveIndicator(m_showIndicator);

                    hasExecuted = true;
                    hasFinished = true;
                }
                else
                {
                    Debug.LogError("GameActionShowQuestIndicator::Execute -- NPC associated with the assigned Spawner is not flagged as an important Quest NPC. This GameAction will end.");
                    hasExecuted = true;
                    hasFinished = true;
                }
            }
            else
            {
                Debug.LogError("GameActionShowQuestIndicator::Execute -- Unable to find any NPC created by the assigned Spawner: " + m_npcSpawner.name);
            }
        }
        else if (m_interactableItem != null)
        {
            if (m_interactableItem.m_importantForQuest == true)
            {
                m_interactableItem.DisplayQuestObjectiveIndicator(m_showIndicator);

                hasExecuted = true;
                hasFinished = true;
            }
            else
            {
                Debug.LogError("GameActionShowQuestIndicator::Execute -- Interactable item associated with the assigned Spawner is not flagged as important for quest. This GameAction will end.");
                hasExecuted = true;
                hasFinished = true;
            }
        }
        else
        {
            // With neither component on the target, the action simply completes; in this class
            // only this branch calls base.Execute.
            hasExecuted = true;
            hasFinished = true;

            base.Execute();
        }
    }
}
