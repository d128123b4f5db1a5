using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Survives scene changes and drives quest flow from static state. NewGame, ResumeGame and
/// ReplayQuest only set m_questID and m_launchQuest, and LoadLevel only sets m_sceneToLoadName. The
/// actual launch and scene load happen later in Update.
/// </summary>
public class QuestManager : MonoBehaviour {
    public static QuestManager m_singleton;
    public GameObject m_importantQuestObjectNotification;          // Reference to Important Quest object notification panel prefab
    public GameObject m_importantQuestInteractableObjectNotification; // Reference to Important Quest Interactable notification panel prefab
    public List<GameObject> questPrefabs;
    private static Dictionary<string, QuestState> m_questStates;
    private static List<Quest> m_quests;
    private static Quest m_activeQuest;
    private static GameObject m_activeQuestGameObject;
    private static int m_questID = 0;
    private static bool m_launchQuest = false;
    private const float MAX_LOAD_TIME = 5.0f; // If we start a quest while already in it, we still fire the scene loaded callback, but we wont be able to progress until dialog or something cancels the music controller. We set a max time to do this here
    private bool m_levelScriptObjectsLoading = false;
    private float m_totalTimePlayed = 0;
    private float m_timeStartedThisSession = 0;

    private CharacterManager m_characterManager;

    private const string PLAYERPREF_KEY_QUEST_NAME = "ActiveQuest-name";
    private const string PLAYERPREF_KEY_SCENE_NAME = "ActiveQuest-currentSceneName";
    private const string PLAYERPREF_KEY_OBJECTIVE = "ActiveQuest-objective-";
    private const string PLAYERPREF_KEY_INVENTORY = "ActiveQuest-inventory-";
    private const string PLAYERPREF_KEY_QUEST_TIME = "Quest-Time";

    private string m_sceneToLoadName = "";
    private string m_previousSceneName = "";
    private static string m_biasEventActionName = string.Empty;

    private const string k_gameOverScreenName = "GameOver";
    public static bool LevelScriptObjectsLoading { get { return m_singleton.m_levelScriptObjectsLoading; } }

    private const float k_longFadeSpeed = 5.0f;

    // Use this for initialization
    void Start() {
        DontDestroyOnLoad(transform.gameObject);
        if (m_singleton == null) {
            m_singleton = this;
        }

        SceneManager.sceneLoaded += OnLevelLoaded;

        m_characterManager = gameObject.GetComponent<CharacterManager>();
        m_quests = new List<Quest>();
        m_questStates = new Dictionary<string, QuestState>();

        foreach (GameObject questPrefab in questPrefabs) {
            Quest quest = questPrefab.GetComponent<Quest>();
            m_quests.Add(quest);
        }

        // Restore total time played
        if (PlayerPrefs.HasKey("TimePlayed")) {
            m_totalTimePlayed = PlayerPrefs.GetFloat("TimePlayed");
        } else {
            m_totalTimePlayed = 0;
        }
        // Set quest states to last saved state, if states are not saved, use default
        LoadQuestStates();

        // The conversation editor lists the objectives from this file in the project folder
        if (Application.isEditor) {
            SaveObjectivesToFile();
        }
    }

    private void Update() {
        // Add time onto the total
        if (GetActiveQuest()) {
            // Adds only the time since the previous stamp. For example, a stamp of 10.0 and
            // Time.time of 10.5 adds 0.5.
            m_totalTimePlayed += (Time.time - m_timeStartedThisSession);
            PlayerPrefs.SetFloat("TimePlayed", m_totalTimePlayed);
            m_timeStartedThisSession = Time.time;
        }
        if (m_levelScriptObjectsLoading) {
            if (m_characterManager.CheckCharactersLoaded()) {
                m_levelScriptObjectsLoading = false;
            }
        }

        if (m_launchQuest == true) {
            // Destory active quest, this also destroys Player
            if (m_activeQuest) {
                if (Quest.playerCharacter != null)
                    Destroy(Quest.playerCharacter.gameObject);

                Destroy(m_activeQuest.gameObject);
            }
            // Restamping at launch keeps time spent in menus before the quest out of the total.
            m_timeStartedThisSession = Time.time;
            m_launchQuest = false;
            if (DevTools.m_singleton && DevTools.m_currentQuest) {
                // A DevTools quest is reused only if it differs from the current active quest and
                // has the same name as the prefab being launched.
                if (DevTools.m_currentQuest != m_activeQuest && DevTools.m_currentQuest.questName == (questPrefabs[m_questID].GetComponent<Quest>().questName)) {
                    m_activeQuestGameObject = DevTools.m_currentQuest.gameObject;
                } else {
                    m_activeQuestGameObject = Instantiate(questPrefabs[m_questID]);
                    m_activeQuestGameObject.transform.parent = transform;
                    DevTools.m_currentQuest = m_activeQuestGameObject.GetComponent<Quest>();
                }
            } else {
                m_activeQuestGameObject = Instantiate(questPrefabs[m_questID]);
                m_activeQuestGameObject.transform.parent = transform;
            }
            // Instantiate appends "(Clone)" to the name, so the prefab name is restored here.
            m_activeQuestGameObject.name = questPrefabs[m_questID].name;

            Debug.Log("Starting Quest: " + m_activeQuestGameObject.name);
            m_activeQuest = m_activeQuestGameObject.GetComponent<Quest>();
            string levelToLoadAfterFade = m_activeQuest.startLevel;

            // if user has a save file, start them from where their save file says they are
            PlayerPrefs.SetInt("LastPlayedQuest", m_questID);
            // LoadActiveQuestCheckPoint sets m_previousSceneName, which the Started check below
            // uses as the level to load.
            if (SaveFileExists()) {
                LoadActiveQuestCheckPoint();
            } else {    // otherwise start the quest from the beginning and set the playerprefs quest name for saving op it
                PlayerPrefs.SetString(PLAYERPREF_KEY_QUEST_NAME, m_activeQuest.questName);
            }

            // if they have already gotten a little bit into the quest due to a save or whatnot, take them to the scene they last played in
            if (m_questStates[m_activeQuest.questName] == QuestState.Started) { levelToLoadAfterFade = m_previousSceneName; }

            // Persistent objectives are restored before BeginQuest, because
            // LoadActiveQuestCheckPoint skips them.
            m_activeQuest.RestorePersistantObjectivesFromSave();
            m_activeQuest.BeginQuest();

            // Set after the Started check above, so that check sees the state from before this
            // launch. ResumeGame sets Started through LoadLastActiveQuestID.
            m_questStates[m_activeQuest.questName] = QuestState.Started;

            DebugEx.Log("starting quest" + m_activeQuest.name + " at level " + m_activeQuest.startLevel);

            // start fading out while the level that we'll end up in loads here
            LoadLevel(levelToLoadAfterFade);
        }

        // This variable is set by LoadLevel()
        if (m_sceneToLoadName != "") {
            MusicManager.StopMusic();

            // Why destroy characters? It causes a crash, because we are in the middle of changing scenes, which puts the animation behaviors into funky states.
            CharacterManager.m_Singleton.DestroyCharacters();
            Debug.Log("Loading Level: " + m_sceneToLoadName);
            // This hides the player when the scene is not actaully loaded
            if (Quest.playerCharacter) {
                Quest.playerCharacter.gameObject.SetActive(false);
            }
            SceneManager.LoadScene(m_sceneToLoadName);
        }

    }

    private void OnDestroy() {
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }

    /// <summary>
    /// m_sceneToLoadName is cleared only when the loaded scene's name matches it. Any other load
    /// leaves the request pending.
    /// </summary>
    private void OnLevelLoaded(Scene scene, LoadSceneMode mode) {
        // If this is the scene we were trying to load
        if (scene.name.Equals(m_sceneToLoadName)) {
            // Then clear the m_sceneToLoadName so Update stops trying to load this scene. If we didn't do this we get an infinite loop. 
            m_sceneToLoadName = string.Empty;

            // and tell the quest we've loaded this new scene
            if (m_activeQuest != null) {
                m_levelScriptObjectsLoading = true;
                m_activeQuest.LevelLoaded();
            }

            WaypointManager.m_singleton.ShouldDisplay = false;
        }
    }

    /// <summary>
    /// Once Complete is stored in PlayerPrefs it is never overwritten. The in-memory state can
    /// still change.
    /// </summary>
    void SaveQuestState(string questName, QuestState state) {
        if (GetQuestStateFromPlayerPrefs(questName) != QuestState.Complete) {
            PlayerPrefs.SetInt(questName + "State", (int)state);
        }
    }
        
    // called when quests end, goes through our quest list to see if we can unlock any missions
    void CheckForQuestUnlocks() {
        // Quests before the active one in list order are skipped. From the active quest onward,
        // each Locked quest whose required quests are all Complete becomes NotStarted. The first
        // later quest that is not Locked becomes the next quest, but only if the active quest is
        // Complete. m_questID stays -1 when nothing qualifies.
        bool iterator = true;
        m_questID = -1;     // -1 means that we haven't found a quest to start yet.

        foreach (Quest quest in m_quests) {
            // skip over all the quests we've already completed/done so we don't overwrite their data or run into issues
            if (quest.questName.Equals(m_activeQuest.questName)) { iterator = false; }

            // if we have completed the first quest, we want to serve it up.
            if (!iterator) {  // if we're done with all the quests we've already played
                bool check = true;
                foreach (GameObject reqQuest in quest.requiredQuests) {
                    // An empty requiredQuests list leaves check true, so such a quest unlocks.
                    // Every required quest's name must be a key in m_questStates, or the lookup
                    // throws.
                    check &= m_questStates[reqQuest.GetComponent<Quest>().questName] == QuestState.Complete;
                }
                if(check && m_questStates[quest.questName] == QuestState.Locked) {
                    m_questStates[quest.questName] = QuestState.NotStarted;
                    SaveQuestState(quest.questName, QuestState.NotStarted);
                }
                // next mission
                if(!quest.questName.Equals(m_activeQuest.questName) 
                    && m_questID == -1 
                    && m_questStates[m_activeQuest.questName] == QuestState.Complete
                    && m_questStates[quest.questName] != QuestState.Locked
                ) {
                    // Writing the name and scene keys makes SaveFileExists true, so a later
                    // ResumeGame starts this quest at its startLevel.
                    m_questID = GetQuestIDByName(quest.questName);
                    PlayerPrefs.SetString(PLAYERPREF_KEY_QUEST_NAME, quest.questName);
                    PlayerPrefs.SetString(PLAYERPREF_KEY_SCENE_NAME, quest.startLevel);
                }
            }
        }
    }

    // called when OnStop is called in Quest.cs, unlocks the next quest in the list
    public void QuestCompleteCallback(string questName, QuestState state) {
        m_questStates[questName] = state;
        SaveQuestState(questName, state);
        // This must run before CheckForQuestUnlocks. That method writes the next quest's name and
        // start scene into the same keys, and clearing afterwards would erase them. It also
        // deletes objective keys by m_questID, which still holds the finished quest's index at
        // this point.
        ClearActiveQuestCheckPointSave();

        // check for quest unlocks BEFORE quit to main menu is called, 
        // since quit to main menu clears the active quest, the quest
        // manager needs this quest field along with the quest states
        // dictionary in order to find the next quest unlock :) 
        CheckForQuestUnlocks();
            
        MissionCompleteUIController.Instance.ShowMissionComplete();
    }

    public static void NewGame() {
        m_questID = 0;
        m_launchQuest = true;
    }

    public static void ResumeGame() {
        m_singleton.LoadLastActiveQuestID();
        m_launchQuest = true;
    }


    public static List<Quest> GetQuests() {
        return m_quests;
    }

    public static bool HasActiveQuest() { return m_activeQuest != null; }
    public static Quest GetActiveQuest() { return m_activeQuest; }

    public int GetQuestID() { return m_questID; }

    public void StartNextQuest() {
        // calling this will set launch quest to true, which invokes a new quest to be loaded at the next update beat in THIS 
        // script (once m_launchQuest is set to true)
        if (m_questID != -1) {
            m_launchQuest = true;
            return;
        }
        // QuitToMainMenu saves a checkpoint, and the clear below deletes it again, so no save
        // remains after the storyline ends.
        QuitToMainMenu();
        // added in case we've finished the storyline, we only want to undo Restart/or Course Change
        ClearActiveQuestCheckPointSave();
        TitleCanvas.DisplayEpilogue = true;
    }

    public static void ClearActiveQuest() {
        m_activeQuest = null;
        // DestroyImmediate removes the object now instead of at the end of the frame.
        DestroyImmediate(m_activeQuestGameObject);
        m_biasEventActionName = string.Empty;
    }
    public static void SetActiveQuest(Quest quest) {
        if (Application.isEditor) {
            m_activeQuest = quest;
        } else {
            DebugEx.LogWarning("Attempt to programatically set active quest while not running in the editor");
        }
    }

    public static void ReplayQuest(int id) {
        // Runs before m_questID is reassigned, so the objective keys of the previous quest are the
        // ones deleted.
        ClearActiveQuestCheckPointSave();
        StateManager.ClearSaveStates();
        m_questID = id;
        m_launchQuest = true;
        string questName = m_singleton.questPrefabs[m_questID].GetComponent<Quest>().questName;
        PlayerPrefs.DeleteKey(questName+":Continue");
        // Started is reset so the launch in Update uses startLevel rather than the previous scene.
        // A Complete state is kept.
        if (m_questStates[questName] == QuestState.Started) m_questStates[questName] = QuestState.NotStarted;
    }

    public static void RestartScene() {
        LoadLevel(SceneManager.GetActiveScene().name);
    }

    public static void StartBiasEvent(BiasEvent biasEvent) {
        // This loads the level directly instead of going through m_launchQuest. The Quest
        // component may sit on a child object.
        m_activeQuestGameObject = Instantiate(biasEvent.gameObject);
        m_activeQuestGameObject.name = biasEvent.m_quest.questName;

        Debug.Log("Starting Quest: " + m_activeQuestGameObject.name);
        m_activeQuest = m_activeQuestGameObject.GetComponentInChildren<Quest>();

        if (DevTools.m_singleton && DevTools.m_currentQuest) {
            DevTools.m_currentQuest = m_activeQuest;
        }
        // The bias event's item list replaces the whole inventory.
        InventoryManager.ClearInventory();
        foreach (int item in biasEvent.m_inventory) {
            InventoryManager.m_singleton.AddToInventory(item);
        }

        m_biasEventActionName = biasEvent.m_biasEventName;

        string levelToLoadAfterFade = m_activeQuest.startLevel;
        
        m_activeQuest.BeginBiasEventQuest();
        m_questStates[m_activeQuest.questName] = QuestState.Started;

        DebugEx.Log("starting quest" + m_activeQuest.name + " at level " + m_activeQuest.startLevel);

        // start fading out while the level that we'll end up in loads here
        LoadLevel(levelToLoadAfterFade);
    }

    public static void ExecuteBiasEventIntroActions() {
        // An empty name means no bias event is running.
        if (m_biasEventActionName.Equals(string.Empty)) { return; }
        GameObject biasEvent = GameObject.Find(m_biasEventActionName);
        if (biasEvent != null) {
            GameActionChainActions chain = biasEvent.GetComponent<GameActionChainActions>();
            chain.Execute();
        } else {
            Debug.LogError("Unable to find Bias Event object named " + m_biasEventActionName);
        }
    }

    public int GetQuestIDByName(string questName) {
        for (int i = 0; i < m_quests.Count; i++) {
            if (m_quests[i].questName.Equals(questName)) {
                return i;
            }
        }
        return -1;
    }

    public static void SetQuestState(string questName, QuestState state) {
        if (m_questStates.ContainsKey(questName)) {
            m_questStates[questName] = state;
        } else {
            Debug.LogError("QuestManager::SetQuestState - Unable to find loaded Quest with the questName " + questName);
        }
    }

    public static QuestState GetQuestState(string questName) {
        // Throws for an unknown name, unlike SetQuestState, which only logs.
        return m_questStates[questName];
    }

    /// <summary>
    /// None means nothing is saved for this quest. The key is the quest name plus "State".
    /// </summary>
    public static QuestState GetQuestStateFromPlayerPrefs(string questName) {
        if (PlayerPrefs.HasKey(questName + "State")) {
            return (QuestState) PlayerPrefs.GetInt(questName + "State");
        } else {
            return QuestState.None;
        }
    }

    public static string GetPreviousSceneName() {
        if (PlayerPrefs.HasKey("PreviousScene")) {
            m_singleton.m_previousSceneName = PlayerPrefs.GetString("PreviousScene");
        }
        return m_singleton.m_previousSceneName;
    }

    public static void QuitToMainMenu() {
        m_singleton.SaveActiveQuestCheckPoint();
        // Requires an active quest, or GetActiveQuest().questStartTime throws.
        PlayerPrefs.SetFloat(PLAYERPREF_KEY_QUEST_TIME, Time.time - GetActiveQuest().questStartTime);

        // GoToMainMenu resets this counter to 0 anyway.
        MouseController.DisableMouse--;
        GoToMainMenu();
    }

    public static void GoToMainMenu() {
        if (ConversationSystem.IsHavingConvo()) {
            ConversationSystem.ShutDownConversationSequence();
        }
        ClearActiveQuest();
        InventoryManager.ClearInventory();
        LoadLevel("Main Menu");

        MouseController.DisableMouse = 0;
        MouseController.EnablePlayerInput();
        m_biasEventActionName = string.Empty;
    }

    public static void GoToGameOverScreen() {
        // Loading waits for the fade-out to finish through the callback.
        InGameFadeOverlayUIController.Instance.FadeOut(1.0f, LoadGameOverScreen);
    }

    private static void LoadGameOverScreen() {
        ClearActiveQuest();
        InventoryManager.ClearInventory();
        LoadLevel(k_gameOverScreenName);

        MouseController.DisableMouse = 0;
        MouseController.EnablePlayerInput();
    }

    public static bool IsAlive() {
        return (m_singleton != null);
    }

    public static void LoadLevel(string levelName) {
        Scene scene = SceneManager.GetActiveScene();
        // Only gameplay scenes are recorded, so resuming returns to the last level rather than a
        // menu scene.
        if (!scene.name.Equals("Main Game") && !scene.name.Equals("Main Menu")) {
            m_singleton.m_previousSceneName = scene.name;
            PlayerPrefs.SetString("PreviousScene", m_singleton.m_previousSceneName);
        }
        // Tell the singleton to load the scene
        Debug.Log("Attempting to load level " + levelName);
        // Only the request is stored here. Update performs the load on its next run.
        m_singleton.m_sceneToLoadName = levelName;
    }

    public static bool SaveFileExists() {
        return PlayerPrefs.HasKey(PLAYERPREF_KEY_QUEST_NAME);
    }

    // Used for Heros and Demigods achivement, but could be useful later
    public static void SaveObjectivesToFile() {
        // Writes every objective name on its own line, then "end", then running totals per quest.
        // For quests with 3 and 2 objectives the totals are "3" and "5". A quest with no
        // objectives adds no total while the count is still 0. Mathf.Max keeps the array
        // non-empty, so the final write is in range even with no quests.
        int[] sizes = new int[Mathf.Max(GetQuests().Count, 1)];
        int count = 0;
        int size = 0;
        string output = "";

        foreach (Quest quest in GetQuests()) {
            if( size != 0) {
                sizes[count] = size;
                count++;
            }

            foreach (QuestObjective objective in quest.objectives) {
                output += objective.name + "\n";
                size++;
            }
        }
        sizes[count] = size;
        output += "end\n";

        for(int i = 0; i <= count; i++) {
            output += sizes[i];
            if (i < count) {
                output += "\n";
            }
        }

        // The path is relative, so the file lands in the process working directory.
        File.WriteAllText("QuestObjectives.txt", output);
    }

    /// <summary>
    /// A saved state overrides the prefab's default state. Duplicate quest names make Add throw.
    /// </summary>
    public static void LoadQuestStates() {
        // Set quest states to last saved state, if states are not saved, use default
        m_questStates.Clear();
        foreach (Quest quest in m_quests) {
            QuestState saved = GetQuestStateFromPlayerPrefs(quest.questName);
            if (saved != QuestState.None) {
                m_questStates.Add(quest.questName, saved);
            } else {
                m_questStates.Add(quest.questName, quest.state);
            }
        }
    }

    /// <summary>
    /// Objective keys are deleted only up to the current prefab's objective count. Inventory keys
    /// are deleted until the first missing index.
    /// </summary>
    public static void ClearActiveQuestCheckPointSave() {
        PlayerPrefs.DeleteKey(PLAYERPREF_KEY_QUEST_NAME);
        PlayerPrefs.DeleteKey(PLAYERPREF_KEY_SCENE_NAME);
        PlayerPrefs.DeleteKey(PLAYERPREF_KEY_QUEST_TIME);

        if (m_questID != -1) {
            Quest activeQuestPrefab = m_singleton.questPrefabs[m_questID].GetComponent<Quest>();
            for (int i = 0; i < activeQuestPrefab.objectives.Count; i++) {
                PlayerPrefs.DeleteKey(PLAYERPREF_KEY_OBJECTIVE + i);
            }
        }

        int itemIndex = 0;
        while (PlayerPrefs.HasKey(PLAYERPREF_KEY_INVENTORY + itemIndex)) {
            PlayerPrefs.DeleteKey(PLAYERPREF_KEY_INVENTORY + itemIndex);
            itemIndex++;
        }
    }

    public void SaveActiveQuestCheckPoint() {
        Scene currentScene = SceneManager.GetActiveScene();
        PlayerPrefs.SetString(PLAYERPREF_KEY_QUEST_NAME, m_activeQuest.questName);
        PlayerPrefs.SetString(PLAYERPREF_KEY_SCENE_NAME, currentScene.name);
        // Key i is the objective's position in the list. At load, positions are read after sorting
        // the objectives by name.
        for (int i = 0; i < m_activeQuest.objectives.Count; i++) {
            PlayerPrefs.SetInt(PLAYERPREF_KEY_OBJECTIVE + i, (int)m_activeQuest.objectives[i].state);
        }
        ItemManager.SaveInventoryItemStateInformation(PLAYERPREF_KEY_INVENTORY);
    }

    public void LoadLastActiveQuestID() {
        if (PlayerPrefs.HasKey(PLAYERPREF_KEY_QUEST_NAME)) {
            string questName = PlayerPrefs.GetString(PLAYERPREF_KEY_QUEST_NAME);
            int loadedQuestId = GetQuestIDByName(questName);
            if (loadedQuestId != -1) {
                m_questID = loadedQuestId;
                // Marking the quest Started makes the launch in Update send the player to the
                // saved scene.
                m_questStates[questName] = QuestState.Started;
            } else {
                Debug.LogError("QuestManager::LoadActiveQuestCheckPoint -- Unable to restore quest, saved quest " + questName + " was NOT found in list of loaded Quests!");
            }
        }
    }

    public bool HasActiveQuestBeenCompletedPreviously() {
        QuestState questState = GetQuestStateFromPlayerPrefs(m_activeQuest.questName);
        if (questState != QuestState.None) {
            if (questState == QuestState.Complete) {
                return true;
            }
        }
        return false;
    }

    public void LoadActiveQuestCheckPoint() {
        if (PlayerPrefs.HasKey(PLAYERPREF_KEY_SCENE_NAME)) {
            m_previousSceneName = PlayerPrefs.GetString(PLAYERPREF_KEY_SCENE_NAME);
        }
        string questName = PlayerPrefs.GetString(PLAYERPREF_KEY_QUEST_NAME);

        // not sure why this is important but it might help if load goes horribly awry in the future?
        if(m_questStates[questName] == QuestState.NotStarted) {
            // Leaving early here skips both the objective restore and the inventory restore.
            return;
        }


        // Sort objectives so they are always loaded in the same order
        m_activeQuest.objectives.Sort(delegate (QuestObjective objective1, QuestObjective objective2)
        {
            // CompareTo is culture-sensitive, so the order depends on the current culture.
            return objective1.name.CompareTo(objective2.name);
        });

        for (int i = 0; i < m_activeQuest.objectives.Count; i++)
        {
            QuestObjective objective = m_activeQuest.objectives[i];
            // Persistent objectives are skipped, but i still advances so keys stay aligned with
            // positions.
            if (!objective.m_persistant) {
                if (PlayerPrefs.HasKey(PLAYERPREF_KEY_OBJECTIVE + i)) {
                    objective.state = (ObjectiveState)PlayerPrefs.GetInt(PLAYERPREF_KEY_OBJECTIVE + i);
                } else {
                    Debug.LogError("QuestManager::LoadActiveQuestCheckPoint -- Unable to restore quest, PlayerPref entry " + PLAYERPREF_KEY_OBJECTIVE + " " + i + " was NOT found!");
                    // Objectives before the missing key stay restored, and the inventory is not
                    // restored.
                    return;
                }
            }
        }

        // Items are added to the existing inventory, reading contiguous indices from 0 until a
        // gap.
        int itemIndex = 0;
        while (PlayerPrefs.HasKey(PLAYERPREF_KEY_INVENTORY + itemIndex)) {
            int itemID = PlayerPrefs.GetInt(PLAYERPREF_KEY_INVENTORY + itemIndex);
            InventoryManager.m_singleton.AddToInventory(itemID);
            itemIndex++;
        }
    }

    public float GetTotalTimePlayed() {
        return m_totalTimePlayed;
    }

    public float GetTimeSpentOnQuest() {
        return m_activeQuest.questTotalTime;
    }

    // makes the biasEvent name accessible outside this class without having to expose the Member variable
    public static string GetBiasEventName() {
        return m_biasEventActionName;
    }
}
