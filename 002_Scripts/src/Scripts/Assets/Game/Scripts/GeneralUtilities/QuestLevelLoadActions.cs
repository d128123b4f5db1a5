/*
 * Inspector-editable data pairing a quest name with objects and actions.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QuestLevelLoadActions
{
    public string questName;
    public List<GameObject> objectsToKeepActive;
    public List<GameAction> actions;
}
