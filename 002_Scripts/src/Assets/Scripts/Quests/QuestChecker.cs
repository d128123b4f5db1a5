/*
 * Walks a list of scenes one per frame and logs, for each quest prefab, which objectives in the
 * current scene have ObjectiveActions and which unlock and completed actions they name. Update
 * first collects info from the objects present, then asks the quest manager to load the next
 * scene. After the last index, one final collection runs before finished stops the cycle. The
 * object survives scene loads so the walk can continue.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class QuestChecker : MonoBehaviour
{
    public List<Quest> questPrefabs;
    public List<string> scenes;
    private int sceneIndex;

    private string sceneName;

    private bool finished;

    private static QuestChecker m_singleton;

    // Use this for initialization
    void Start()
    {
        if(m_singleton == null)
        {
            m_singleton = this;
        }
        DontDestroyOnLoad(transform.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if(finished == false)
        {
            CollectLevelInfo();
            LoadNextScene();
        }
    }

    private void LoadNextScene()
    {
        if(sceneIndex < scenes.Count)
        {
            sceneName = scenes[sceneIndex];
            QuestManager.LoadLevel(scenes[sceneIndex]);
            sceneIndex++;
        }
        else
        {
            finished = true;
        }
    }

    private void CollectLevelInfo()
    {
        // Only objects tagged Quest are searched, and only those carrying ObjectiveActions are
        // kept.
        GameObject[] objectiveActions = GameObject.FindGameObjectsWithTag("Quest");
        List<ObjectiveActions> actions = new List<ObjectiveActions>();
        foreach(GameObject go in objectiveActions)
        {
            ObjectiveActions actionObject = go.GetComponent<ObjectiveActions>();
            if (actionObject != null)
                actions.Add(actionObject);
        }
        // sceneName holds the scene requested on the previous frame and is null on the first pass.
        string info = "Scene: " + sceneName + "\n";
        foreach (Quest quest in questPrefabs)
        {
            // Reset for each quest, so each quest's file receives only its own block for this
            // scene.
            info = "Scene: " + sceneName + "\n";
            foreach (QuestObjective obj in quest.objectives)
            {
                foreach (ObjectiveActions actionObject in actions)
                {
                    if (obj.name.Equals(actionObject.objectiveName))
                    {
                        info += "\tObjective: " + obj.name + " Description: " + obj.description + "\n";
                        foreach (GameAction action in actionObject.unlockActions)
                        {
                            info += "\t\tUnlock: " + action.name + "\n";
                        }
                        foreach (GameAction action in actionObject.completedActions)
                        {
                            info += "\t\tCompleted: " + action.name + "\n";
                        }
                    }
                }
            }
            WriteQuestInfo(quest.name, info);
        }

    }

    private void WriteQuestInfo(string questName, string questInfo)
    {
        DebugEx.Log("Quest Info");
        // Appends to a text file named after the quest, relative to the working directory, so
        // entries build up across scenes and runs.
        File.AppendAllText(questName + ".txt", questInfo);
    }
}
