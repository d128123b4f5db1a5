/*
 * Edits a quest node in the conversation editor, which holds an Actions value and an objective
 * name, shows them on the prefab's "Action" and "Objective" TextMesh children, and sizes its box
 * from their lengths. Both Initialize overloads fill the fields and labels, then ask
 * ConvoEditorGUIController for the chapter and objective indices that match the name. SaveNodeData
 * reads the labels back, so the displayed text is what gets written to the XMLDataNode and copied
 * into the fields.
 */
using System.Collections.Generic;
using UnityEngine;
using RData;

public class QuestEditorNode : ConversationEditorNode
{
    public Actions Action { get; set; }
    public string ActionName { get; set; }
    /// <summary>
    /// Holds the result of GetObjectiveSelectedIndex; element 0 is copied to m_selectedChapterIndex
    /// and element 1 to m_selectedIndex.
    /// </summary>
    public int[] m_selectedIndicesArray; 
    public int m_selectedIndex;
    public int m_selectedChapterIndex;

    public override void Initialize(GameObject nodeObject) {
        base.Initialize(nodeObject); //Run code from base class
        type = ConversationNodeTypes.Quest; //Create quest node of this type

        Action = Actions.None;
        ActionName = "ObjectiveName";

        nodeObject.transform.Find("Action").gameObject.GetComponent<TextMesh>().text = Action.ToString();
        nodeObject.transform.Find("Objective").gameObject.GetComponent<TextMesh>().text = ActionName.ToString();
        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = ConversationNodeTypes.Quest.ToString();

        // The current array is passed in and replaced by the returned one; the two reads below
        // need it to have at least two elements.
        m_selectedIndicesArray = ConvoEditorGUIController.GetObjectiveSelectedIndex(ActionName, m_selectedIndicesArray);
        m_selectedChapterIndex = m_selectedIndicesArray[0];
        m_selectedIndex = m_selectedIndicesArray[1];


        UpdateScale(); //update the scale of the box
    }

    /// <summary>
    /// Fields and labels are set before base.Initialize runs here, while the other overload runs
    /// the base first.
    /// </summary>
    public override void Initialize(XMLDataNode node, GameObject nodeObject) {
        type = ConversationNodeTypes.Quest; //Create quest node of this type
        Action = node.Action;
        ActionName = node.ActionName;

        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = ConversationNodeTypes.Quest.ToString();
        nodeObject.transform.Find("Action").gameObject.GetComponent<TextMesh>().text = node.Action.ToString();
        nodeObject.transform.Find("Objective").gameObject.GetComponent<TextMesh>().text = node.ActionName.ToString();

        m_selectedIndicesArray = ConvoEditorGUIController.GetObjectiveSelectedIndex(ActionName, m_selectedIndicesArray);
        m_selectedChapterIndex = m_selectedIndicesArray[0];
        m_selectedIndex = m_selectedIndicesArray[1];

        base.Initialize(node, nodeObject);
        UpdateScale(); //update the scale of the box
    }

    public void UpdateScale() {
        List<int> lengths = new List<int>();

        // Counts the enum name's characters, so Actions.None adds 4.
        lengths.Add(Action.ToString().Length); //Add item passed in
        lengths.Add(ActionName.Length); //Add action name passed in

        base.UpdateScale(lengths); //update the scale of the box
    }

    public override void SaveNodeData(ref XMLDataNode node) {
        // The parse ignores case; label text that names no Actions member makes Enum.Parse throw
        // before any node field is written.
        node.Action = (Actions)System.Enum.Parse(typeof(Actions), transform.Find("Action").gameObject.GetComponent<TextMesh>().text, true);
        node.ActionName = transform.Find("Objective").gameObject.GetComponent<TextMesh>().text;

        Action = node.Action;
        ActionName = node.ActionName;

        base.SaveNodeData(ref node); //save data of aspects from base class
    }
}
