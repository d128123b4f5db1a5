using BriveNex.UI;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to Control The Goals in game UI
/// </summary>
public class InGameGoalsUIController : UIController
{
    [SerializeField]
    private Transform m_objectiveListParent = null;

    private List<ObjectiveElement> _objectiveElements;
    private Dictionary<string, ObjectiveElement> _goals;

    private int _goalCount = 0;


    public override void Init(UIManager manager, UICanvas canvas)
    {
        base.Init(manager, canvas);

        _goalCount = 0;

       _objectiveElements = new List<ObjectiveElement>();
       _goals = new Dictionary<string, ObjectiveElement>();

       for(int i = 0; i < m_objectiveListParent.transform.childCount; i++)
       {
            var child = m_objectiveListParent.GetChild(i);
            var element = child.GetComponent<ObjectiveElement>();

            _objectiveElements.Add(element);
            element.gameObject.SetActive(false);
       }
    }

    protected override void UpdateView(bool wasActive, bool isActive)
    {
        base.UpdateView(wasActive, isActive);
        if (isActive && !wasActive)
        {
            // Disable mouse movevment in game when Goals are active.
            MouseController.DisableMouse++;

            Quest activeQuest = QuestManager.GetActiveQuest();
            if (activeQuest == null) // There isnt an active quest at the moment so can't show objectives
            {
                return;
            }

            // Loop through objectives and display completed ones, and started ones that are open or secret.
            foreach (var objective in activeQuest.objectives)
            {
                if (objective.state == ObjectiveState.Complete && objective.visability != QuestVis.Hidden)
                {
                    SetObjective(objective.description, true);
                }
                else if (objective.state == ObjectiveState.Started)
                {
                    switch (objective.visability)
                    {
                        case QuestVis.Open:
                            SetObjective(objective.description, false);
                            break;
                        case QuestVis.Secret:
                            if (objective.state == ObjectiveState.Started)
                            {
                                SetObjective(objective.description, false);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        else if (!isActive && wasActive)
        {
            // Activate mouse again.
            MouseController.DisableMouse--;
        }
    }

    private void ToggleObjectives(bool enabled)
    {
        foreach (var objective in _objectiveElements)
        {
            objective.gameObject.SetActive(enabled);
        }
    }

    /// <summary>
    /// Adds the obejctive to the UI, or toggles it completed if it already exists in the list.
    /// </summary>
    /// <param name="objectiveNameTag"></param>
    /// <param name="completed"></param>
    public void SetObjective(string objectiveNameTag, bool completed)
    {
        // Try to add if it isnt in the dictionary.
        if (!_goals.ContainsKey(objectiveNameTag))
        {
            // Get the next unused element.
            if (_goalCount >= _objectiveElements.Count)
            {
                Debug.LogError("Maximum goal count reached, increase the number of goal gameobjects inside InGameGoalsUIController Prefab");
                return;
            }

            var element = _objectiveElements[_goalCount];

            element.SetText(objectiveNameTag);
            element.gameObject.SetActive(true);

            _goals.Add(objectiveNameTag, element);

            // Increase goal count
            _goalCount++;
        }

        // Now toggle it completed as it has been added or already exists.
        _goals[objectiveNameTag].Toggle(completed);
    }

    public void ClearObjectives()
    {
        ToggleObjectives(false);

        _goalCount = 0;
        _goals.Clear();
    }
}
