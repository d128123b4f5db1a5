/*
 * Holds one quest's data and drives its lifecycle. BeginQuest or BeginBiasEventQuest marks the
 * quest Started if it has no state yet, sorts objectives by name and clones the bias example and
 * critical bias prefabs under grouping children. LevelLoaded broadcasts the level-load message,
 * restores objective state and saves a checkpoint through the quest manager. Each frame, while the
 * manager has an active quest, the objectives are checked; CompleteQuest then adds the saved time
 * to the elapsed time and reports completion. SpawnPlayer reuses a single static player character
 * across levels or builds one from the prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class Quest : MonoBehaviour {

    public float questStartTime;
    public float questTotalTime;
    public string questName;
    public string questDescription;
    public string startLevel;
    public Sprite questSprite;
    public GameObject playerPrefab;
    public List<QuestObjective> objectives;

    /// <summary>
    /// Static, so a spawned player outlives this Quest instance and SpawnPlayer reuses it instead
    /// of creating a second one.
    /// </summary>
    public static Character playerCharacter;

    public QuestState state;
    public List<GameObject> requiredQuests;
    public List<BiasExample> m_biasExamples;
    public List<CriticalBias> m_criticalBiases;

    public const string LEVEL_LOAD_ACTIONS = "LevelLoadActions";

    private QuestManager m_questManager;
    private const string PLAYERPREF_KEY_QUEST_TIME = "Quest-Time";
    private bool m_isComplete = false;


    // Use this for initialization
    void Start ()
    {
        // Cached in Start, so LevelLoaded and CompleteQuest depend on Start having run first.
        m_questManager = QuestManager.m_singleton;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(QuestManager.HasActiveQuest())
            CheckQuestCompletion();
    }

    public void LevelLoaded()
    {
        // Sent with the quest name so LevelLoadActions instances can pick their matching entries;
        // this happens before objective state is restored.
        Messenger<string>.Broadcast(LEVEL_LOAD_ACTIONS, questName);

        RestoreState();

        // Save the quest 
        m_questManager.SaveActiveQuestCheckPoint();
    }

    public void BeginQuest()
    {
        DebugEx.Log("Beginning Quest");
        questStartTime = Time.time;

        if (QuestManager.GetQuestState(questName) == QuestState.None)
        {
            questStartTime = Time.time;
            QuestManager.SetQuestState(questName, QuestState.Started);
        }

        // Sorting by name gives the objective list a fixed order regardless of inspector order.
        objectives.Sort(delegate(QuestObjective objective1, QuestObjective objective2) { return objective1.name.CompareTo(objective2.name); });

        // Instantiate Bias Examples and Critical Biases
        GameObject biasExampleGroup = new GameObject("BiasExamples");
        biasExampleGroup.transform.parent = transform;
        GameObject clone;
        for (int i = 0; i < m_biasExamples.Count; ++i)
        {
            clone = Instantiate(m_biasExamples[i].gameObject);
            // Renaming drops the "(Clone)" suffix that Instantiate adds, so each clone carries its
            // prefab's name.
            clone.name = m_biasExamples[i].name;
            clone.transform.parent = biasExampleGroup.transform;
        }

        GameObject criticalBiasGroup = new GameObject("CriticalBiases");
        criticalBiasGroup.transform.parent = transform;
        for (int i = 0; i < m_criticalBiases.Count; ++i)
        {
            clone = Instantiate(m_criticalBiases[i].gameObject);
            clone.name = m_criticalBiases[i].name;
            clone.transform.parent = criticalBiasGroup.transform;
        }

        MouseController.DisableMouse = 0;
        MouseController.EnablePlayerInput();
        ConversationSystem.Reset();
    }

    /// <summary>
    /// Does the same setup as BeginQuest, but without the mouse, input and conversation resets at
    /// the end.
    /// </summary>
    public void BeginBiasEventQuest()
    {
        DebugEx.Log("Beginning Quest");
        questStartTime = Time.time;

        if (QuestManager.GetQuestState(questName) == QuestState.None)
        {
            questStartTime = Time.time;
            QuestManager.SetQuestState(questName, QuestState.Started);
        }

        objectives.Sort(delegate (QuestObjective objective1, QuestObjective objective2) { return objective1.name.CompareTo(objective2.name); });

        // Instantiate Bias Examples and Critical Biases
        GameObject biasExampleGroup = new GameObject("BiasExamples");
        biasExampleGroup.transform.parent = transform;
        GameObject clone;
        for (int i = 0; i < m_biasExamples.Count; ++i)
        {
            clone = Instantiate(m_biasExamples[i].gameObject);
            clone.name = m_biasExamples[i].name;
            clone.transform.parent = biasExampleGroup.transform;
        }

        GameObject criticalBiasGroup = new GameObject("CriticalBiases");
        criticalBiasGroup.transform.parent = transform;
        for (int i = 0; i < m_criticalBiases.Count; ++i)
        {
            clone = Instantiate(m_criticalBiases[i].gameObject);
            clone.name = m_criticalBiases[i].name;
            clone.transform.parent = criticalBiasGroup.transform;
        }
    }

    public void CompleteQuest()
    {
        m_isComplete = true;
        Debug.Log("Quest complete!");

        // Example: a start at 10 s, completion at 70 s and 30 s saved earlier give 90 s. GetFloat
        // yields 0 when no time was saved. The key is then deleted so the next run starts from
        // zero.
        questTotalTime = Time.time - questStartTime + PlayerPrefs.GetFloat(PLAYERPREF_KEY_QUEST_TIME);
        PlayerPrefs.DeleteKey(PLAYERPREF_KEY_QUEST_TIME);
        m_questManager.QuestCompleteCallback(questName, QuestState.Complete);
    }

    public void SendQuestExitEvent()
    {
    }

    public void SendQuestCompleteEvent()
    {
    }

    public void RestoreState()
    {
        DebugEx.Log("Restoring Objective state");
        foreach(QuestObjective objective in objectives)
        {
            objective.RestoreState();
        }
    }


    public void RestoreQuestStateFromSave()
    {
        questStartTime = Time.time;
        // This local shadows the public field. Only a saved state other than None is written back
        // to the manager.
        QuestState state = QuestManager.GetQuestStateFromPlayerPrefs(questName);
        if(state != QuestState.None)
        {
            QuestManager.SetQuestState(questName, state);
        }
    }

    // This function is only checking for objectives that are saved in player prefs
    // from another level.  
    public void RestorePersistantObjectivesFromSave()
    {
        for(int i = 0; i < objectives.Count; ++i)
        {
            QuestObjective obj = objectives[i];
            if(obj.m_persistant)
            {
                obj.RestoreFromSave();
            }
        }
    }

    public ObjectiveState GetObjectiveState(string objName)
    {
        foreach (QuestObjective objective in objectives)
        {
            // Case-insensitive match; the first objective with that name wins, and an unknown name
            // gives None.
            if (objective.name.ToUpper() == objName.ToUpper())
                return objective.state;
        }

        return ObjectiveState.None;
    }

    public void SpawnPlayer(Transform spawnTransform)
    {
        PlayerCameraController playerCameraController = Camera.main.GetComponent<PlayerCameraController>();

        // An existing player is moved to the spawn point and reactivated rather than instantiated
        // again.
        if (playerCharacter != null)
        {
            playerCharacter.gameObject.transform.position = spawnTransform.position;
            playerCharacter.gameObject.transform.rotation = spawnTransform.rotation;
            playerCharacter.gameObject.SetActive(true);
            playerCameraController.SetFocusObject(playerCharacter.gameObject);
            return;
        }


        GameObject playerGo = Instantiate(playerPrefab, spawnTransform.position, spawnTransform.rotation);

        playerCameraController.SetFocusObject(playerGo);

        Character playerChar = playerGo.GetComponent<Character>();
        playerChar.SetSpawnPosition(spawnTransform.position);

        string baseResourceName = playerChar.mGivenName.ToLower();
        if (playerChar.mFamilyName != "")
        {
            baseResourceName += "_" + playerChar.mFamilyName.ToLower();
        }

        playerCharacter = playerChar;        
        playerGo.name = playerChar.mGivenName;

        playerGo.AddComponent<PlayerCharacterController>();

        //turn off player being able to walk on NPConly navmesh areas.
        NavMeshAgent playerAgent = playerCharacter.gameObject.GetComponent<NavMeshAgent>();
        int mask = NavMesh.GetAreaFromName("NPC only");
        // Shifts the mask right by the area index and tests the low bit; if it is set, XOR clears
        // it. Example: area index 3 with mask 0b1111 gives 0b0111.
        if ((playerAgent.areaMask >> mask & 1) == 1)
        {
            playerAgent.areaMask ^= 1 << mask;
        }
    }



    private void CheckQuestCompletion()
    {
        // Skips only when both the manager and this instance record completion, so nothing repeats
        // once CompleteQuest has run and the manager reports Complete.
        if (QuestManager.GetQuestState(questName) == QuestState.Complete && m_isComplete == true)
            return;

        bool isComplete = true;
        foreach (QuestObjective objective in objectives)
        {
            // Optional objectives never change the result. The loop returns at the first required
            // objective that is not Complete, and an empty list counts as complete.
            if (objective.optional == false)
                isComplete = (objective.state == ObjectiveState.Complete && isComplete);
            if (isComplete == false)
                return;
        }

        if (isComplete == true)
            CompleteQuest();
    }

}
