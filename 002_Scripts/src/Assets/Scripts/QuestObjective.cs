using System;
using UnityEngine;

public class QuestObjective : MonoBehaviour {
    public string questName;       // Objective quest name
    public string description;     // Objective description
    public string hint;            // Objective hint
    public ObjectiveState state = ObjectiveState.NotStarted;      // State of this objective (on construction set NotStarted)
    public QuestVis visability;       // Visibility of the objective (private - characters know about this objective, public - user can view objective

    public bool optional = false;
    public bool m_persistant = false;

    public const string UNLOCK_OBJECTIVE = "UnlockObjective";
    public const string COMPLETE_OBJECTIVE = "CompleteObjective";
    public const string OBJECTIVE_STATE_KEY = "ObjectiveState";

    public const string UNLOCK_ACTIONS = "UnlockActions";
    public const string COMPLETE_ACTIONS = "CompleteActions";
    public const string NOT_COMPLETE_ACTIONS = "NotCompleteActions";
    public const string SCENE_REVISIT_ACTIONS = "Scene_Revisit_Actions";

    private bool shouldNotGlow = false;

    void Start() {
        Messenger<string>.AddListener(UNLOCK_OBJECTIVE, OnUnlockObjective);
        Messenger<string>.AddListener(COMPLETE_OBJECTIVE, OnCompleteObjective);
    }

    private void OnDestroy() {
        if (this.gameObject.activeInHierarchy) {
            Debug.LogWarning("HELP I'M BEING DESTORYED! " + this.gameObject.name + " " + this.gameObject.transform.parent.name);
        }

        Messenger<string>.RemoveListener(UNLOCK_OBJECTIVE, OnUnlockObjective);
        Messenger<string>.RemoveListener(COMPLETE_OBJECTIVE, OnCompleteObjective);
    }

    // These are called as callbacks in actions for ObjectiveGameAction actions
    public static void PlayerExitToMainGateCallback(bool result) {
        if (result) {
            QuestManager.QuitToMainMenu();
        }
    }

    // This outputs all the bullshit that used to be in the editor into runtime code. 
    // This is helpful for making sure the Scene Revisit actions get properly chained up during runtime
    public void RestoreState() {
        DebugEx.Log("Broadcast restore for objective: " + this.name);
        if (state != ObjectiveState.Complete) {
            Messenger<string>.Broadcast(NOT_COMPLETE_ACTIONS, this.name);
        }
        if (state == ObjectiveState.Complete) {
            Messenger<string>.Broadcast(COMPLETE_ACTIONS, this.name);
            Messenger<string>.Broadcast(SCENE_REVISIT_ACTIONS, this.name);
        } else if (state == ObjectiveState.Started) {
            Messenger<string>.Broadcast(UNLOCK_ACTIONS, this.name);
        }
    }

    public static bool ObjectiveStoredInPlayerPrefs(string objectiveName) {
        return PlayerPrefs.HasKey(objectiveName + OBJECTIVE_STATE_KEY);
    }

    /// <summary>
    /// Return the objective's saved state FROM A PARENT SCRIPT (NOT FROM THE OBJECTIVE ITSELF) 
    /// Check if an objective is in Player Prefs first by calling:  
    ///   ObjectiveStoredInPlayerPrefs(string objectiveName)
    /// </summary>
    public static ObjectiveState GetObjectiveStateFromPlayerPrefs(string objectiveName) {
        return (ObjectiveState)PlayerPrefs.GetInt(objectiveName + OBJECTIVE_STATE_KEY);
    }

    public void RestoreFromSave() {
        if (ObjectiveStoredInPlayerPrefs(this.name)) {
            shouldNotGlow = true;
            state = (ObjectiveState)PlayerPrefs.GetInt(this.name + OBJECTIVE_STATE_KEY);
            Debug.Log("restore objective: " + this.name + " to state " + state.ToString());
        }
    }

    public void OnUnlockObjective(string objName) {
        if (!this.name.Equals(objName)) {
            return;// objective not called
        }
        if (state == ObjectiveState.NotStarted) {
            state = ObjectiveState.Started;
            SaveState();
            MusicManager.ObjectiveStarted();

            Messenger<string>.Broadcast(UNLOCK_ACTIONS, this.name);
        }
    }

    public void OnCompleteObjective(string objName) {
        if (string.IsNullOrEmpty(this.name) || string.IsNullOrEmpty(objName)) {  return;
        }
        if (!this.name.Equals(objName) || state == ObjectiveState.Complete) {
            return; // objective not called or was already complete;
        }

        if (visability != QuestVis.Hidden) {
            InGameNotificationUIController.Instance.DisplayNotification("Completed: " + questName, NotificationPosition.TOP_MIDDLE);
        }
        state = ObjectiveState.Complete;
        SaveState();
        Messenger<string>.Broadcast(COMPLETE_ACTIONS, this.name);
    }

    public void SaveState() {
        if (!m_persistant) {
            return;
        }

        // Don't save the state if this objective is already complete
        bool restartComplete = false;
        if (ObjectiveStoredInPlayerPrefs(this.name)) {
            if (GetObjectiveStateFromPlayerPrefs(this.name) == ObjectiveState.Complete) {
                restartComplete = true;
            }
        }
        if (!restartComplete)
            PlayerPrefs.SetInt(this.name + OBJECTIVE_STATE_KEY, (int)state);
    }

    public bool ShouldGlow() {
        return !shouldNotGlow;
    }
}
