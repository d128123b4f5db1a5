/*
 * Lets a level scene be played on its own. When no quest manager is alive and this object has a
 * child, Start loads the "Main Game" scene, Update then reloads the original level, and the
 * instance in the reloaded level starts the quest found under it. Static flags carry this progress
 * across the scene loads. DontDestroyOnLoad keeps the first instance alive until the reloaded
 * level's copy replaces it in Awake. In any other situation the object destroys itself in Awake,
 * and SetQuest and InstantiateQuestPrefab build a quest child from a prefab.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DevTools : MonoBehaviour
{
    public static DevTools m_singleton;

    public GameObject m_questPrefab;
    public static Quest m_currentQuest;
    private string m_currentLevelName;
    private GameObject m_devToolsQuest;
    /// <summary>
    /// Static, so it survives scene loads. Once true, later instances skip the self-destroy even if
    /// a quest manager now exists, until Start clears it after beginning the quest.
    /// </summary>
    private static bool m_loadGameFromScene = false;
    /// <summary>
    /// Set once the main game load has been requested, so the load happens only on the first pass.
    /// </summary>
    private static bool m_loadMainGameComplete = false;
    /// <summary>
    /// Set when the original level reload is requested. The Start of the instance in the reloaded
    /// level reads it to begin the quest.
    /// </summary>
    private static bool m_loadOriginalSceneComplete = false;
    public static bool s_showGameActionDebug = false;        // used for DevTools interface

    void Awake()
    {
        // The first child is expected to be the quest object, which Awake reads when it replaces
        // an earlier instance.
        if (!QuestManager.IsAlive() && transform.childCount >= 1)
        {
            m_loadGameFromScene = true;
        }

        if (!m_loadGameFromScene)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            if (m_singleton == null)
            {
                m_singleton = this;
            }
            else
            {
                // The instance persisted from before the reload is destroyed. This new one, from
                // the reloaded level, takes its place and takes the quest from its first child.
                DestroyImmediate(m_singleton.gameObject);
                m_singleton = this;
                m_devToolsQuest = transform.GetChild(0).gameObject;
                m_currentQuest = m_devToolsQuest.GetComponent<Quest>();
            }

            m_currentLevelName = SceneManager.GetActiveScene().name;
            DontDestroyOnLoad(gameObject);
        }
    }
    void Start()
    {
        if (m_loadGameFromScene)
        {
            GoToMainMenu.devToolStart = true;
            // First pass only: record the level name and switch to the main game scene.
            if (!m_loadMainGameComplete)
            {
                m_currentLevelName = SceneManager.GetActiveScene().name;
                SceneManager.LoadScene("Main Game");
                m_loadMainGameComplete = true;
            }

            // Second pass, in the reloaded level: activate and start the quest taken in Awake,
            // fade in over one second, and leave the mode so no further scene loads happen.
            if (m_loadOriginalSceneComplete)
            {
                QuestManager.SetActiveQuest(m_currentQuest);
                m_currentQuest.BeginQuest();
                m_currentQuest.LevelLoaded();
                InGameFadeOverlayUIController.Instance.FadeIn(1.0f, null);
                m_loadGameFromScene = false;
            }
        }
    }

    void Update()
    {
        if (m_loadGameFromScene)
        {
            Scene currentScene = SceneManager.GetActiveScene();
            // The flag alone is not enough, because the requested load finishes on a later frame.
            // The scene name confirms that Main Game is actually active before the original level
            // is loaded.
            if (m_loadMainGameComplete && currentScene.name.Equals("Main Game"))
            {
                SceneManager.LoadScene(m_currentLevelName);
                m_loadOriginalSceneComplete = true;
            }
        }
    }

    /// <summary>
    /// Builds the quest child and restores its saved state only in play mode.
    /// </summary>
    public void SetQuest()
    {
        InstantiateQuestPrefab();
        if (Application.isPlaying)
        {
            m_currentQuest.RestoreState();
        }
    }

    public void InstantiateQuestPrefab()
    {
        GameObject newQuest = Instantiate(m_questPrefab);       // create prefab
        // Assigning transform.parent keeps the new quest's world position.
        newQuest.transform.parent = gameObject.transform;       // set as child of dev tools
        m_currentQuest = newQuest.GetComponent<Quest>();        // get new quest
        newQuest.name = m_currentQuest.questName;               // name GO appropriately
        // Objectives are sorted by name with string CompareTo, so "Objective10" comes before
        // "Objective2".
        m_currentQuest.objectives.Sort(delegate(QuestObjective objective1, QuestObjective objective2)
        {
            return objective1.name.CompareTo(objective2.name);
        });
    }
}
