using UnityEngine;

public class GameActionObjectiveCondition : GameAction
{
	public string m_questObjectiveName;
	public QuestObjective m_questObjective;
	public ObjectiveState m_questStateCondition;
	public GameAction m_conditionAction;

	// Use this for initialization
	void Start ()
	{
        if(!m_conditionAction)
        {
            Debug.LogError("GameActionObjectiveCondition :: Start -- No condition GameAction set for GameAction " + name + ". Deactivating this GameAction.");
            enabled = false;
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
        
	}

    /**
     * Execute: If quest is active, immediately get objective state and evaluate condition, 
     * otherwise retrieve objective state from player prefs and if condition is satisfied
     * then execute condition action.
     **/
    public override void Execute()
    {
        base.Execute();

        bool foundObjective = false;
        Quest activeQuest = QuestManager.GetActiveQuest();
        for(int i = 0; i < activeQuest.objectives.Count; i++)
        {
            QuestObjective objective = activeQuest.objectives[i];
            if (objective.name.Equals(m_questObjectiveName))
            {
                foundObjective = true;
                if(objective.state == m_questStateCondition)
                {
                    m_conditionAction.Execute();
                }
            }
        }

        if (!foundObjective && QuestObjective.GetObjectiveStateFromPlayerPrefs(m_questObjectiveName) == m_questStateCondition)
        {
            m_conditionAction.Execute();
        }

        hasFinished = true;
        hasExecuted = true;
    }
}
