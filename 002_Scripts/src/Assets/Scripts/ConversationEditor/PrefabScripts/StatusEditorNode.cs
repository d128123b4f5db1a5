using System.Collections.Generic;
using UnityEngine;
using RData;

public class StatusEditorNode : ConversationEditorNode
{
    public GameObject trueObject;
    public GameObject falseObject;

    public Actions Action { get; set; }
    public ObjectiveState CheckState { get; set; }
    public string ActionName { get; set; }
    public int[] m_selectedIndicesArray;
    public int m_selectedIndex;
    public int m_selectedChapterIndex;

    public override void Initialize(GameObject nodeObject) {
        base.Initialize(nodeObject); //Run code from base class
        //Create an empty child entry for the outpeg
        Children.Add(-1);

        type = ConversationNodeTypes.Status; //Create status class of this type

        Action = Actions.None;
        ActionName = "ActionName"; //set name to default
        CheckState = ObjectiveState.None;

        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = ConversationNodeTypes.Status.ToString();
        nodeObject.transform.Find("Action").gameObject.GetComponent<TextMesh>().text = Action.ToString();
        nodeObject.transform.Find("ActionName").gameObject.GetComponent<TextMesh>().text = ActionName;

        m_selectedIndicesArray = ConvoEditorGUIController.GetObjectiveSelectedIndex(ActionName, m_selectedIndicesArray);
        m_selectedChapterIndex = m_selectedIndicesArray[0];
        m_selectedIndex = m_selectedIndicesArray[1];

        UpdateScale(); //update the scale of the box
    }

    public override void Initialize(XMLDataNode node, GameObject nodeObject) {
        type = ConversationNodeTypes.Status; //Create status class of this type
        Action = node.Action;
        ActionName = node.ActionName;
        CheckState = node.CheckState;

        nodeObject.transform.Find("Action").gameObject.GetComponent<TextMesh>().text = Action.ToString();
        nodeObject.transform.Find("ActionName").gameObject.GetComponent<TextMesh>().text = ActionName;
        nodeObject.transform.Find("CheckState").gameObject.GetComponent<TextMesh>().text = CheckState.ToString();
        if (Action != Actions.CheckObjective) {
            transform.Find("CheckState").gameObject.SetActive(false);
        }

        m_selectedIndicesArray = ConvoEditorGUIController.GetObjectiveSelectedIndex(ActionName, m_selectedIndicesArray);
        m_selectedChapterIndex = m_selectedIndicesArray[0];
        m_selectedIndex = m_selectedIndicesArray[1];

        base.Initialize(node, nodeObject);
        UpdateScale();
    }

    public override void CreateOutPeg() {
        //Single out peg for the true branch
        GameObject m_outPeg1 = Object.Instantiate(ConversationEditor.m_singleton.prefabPeg) as GameObject;
        m_outPeg1.transform.GetComponent<ConvoEditorPeg>().Type = PegType.OutPeg; //set node type to output
        m_outPeg1.transform.GetComponent<ConvoEditorPeg>().Index = 0; //set its index to the correct place
        m_outPeg1.transform.parent = this.transform; //set its parent to be this node
        m_outPeg1.name = "ConvoEditorPeg-OUT-TRUE"; //set the name of this node
        outPegs.Add(m_outPeg1.GetComponent<ConvoEditorPeg>()); //Add this outpeg to the list

        //create the true object
        GameObject m_trueObject = Object.Instantiate(trueObject) as GameObject;
        m_trueObject.transform.Rotate(new Vector3(-90.0f, 0.0f, 0.0f)); //lets rotate the buttons
        m_trueObject.transform.parent = m_outPeg1.transform; //parent it to the outpeg
        m_trueObject.transform.localPosition = new Vector3(-0.52f, 0, 1.33f); //make sure it is in the correct place
        m_trueObject.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f); //set the scale for the button text

        //Single out peg for the false branch
        GameObject m_outPeg2 = Object.Instantiate(ConversationEditor.m_singleton.prefabPeg) as GameObject;
        m_outPeg2.transform.GetComponent<ConvoEditorPeg>().Type = PegType.OutPeg; //set node type to output
        m_outPeg2.transform.GetComponent<ConvoEditorPeg>().Index = 1; //set its index to the correct place
        m_outPeg2.transform.parent = this.transform; //set its parent to be this node
        m_outPeg2.name = "ConvoEditorPeg-OUT-FALSE"; //set the name of this node
        outPegs.Add(m_outPeg2.GetComponent<ConvoEditorPeg>()); //Add this outpeg to the list

        //create the false object
        GameObject m_falseObject = Object.Instantiate(falseObject) as GameObject;
        m_falseObject.transform.Rotate(new Vector3(-90.0f, 0.0f, 0.0f)); //lets rotate the buttons
        m_falseObject.transform.parent = m_outPeg2.transform; //parent it to the outpeg
        m_falseObject.transform.localPosition = new Vector3(-0.57f, 0, 1.33f); //make sure it is in the correct place
        m_falseObject.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f); //set the scale for the button text
    }

    public void UpdateScale() {
        List<int> lengths = new List<int>();

        lengths.Add(Action.ToString().Length); //Add item passed in
        lengths.Add(ActionName.Length); //Add action name passed in
        lengths.Add(CheckState.ToString().Length);

        base.UpdateScale(lengths); //update the scale of the box
    }

    public override void SaveNodeData(ref XMLDataNode node) {
        node.Action = (Actions)System.Enum.Parse(typeof(Actions), transform.Find("Action").gameObject.GetComponent<TextMesh>().text, true);
        node.ActionName = transform.Find("ActionName").gameObject.GetComponent<TextMesh>().text;
        node.CheckState = (ObjectiveState)System.Enum.Parse(typeof(ObjectiveState), transform.Find("CheckState").gameObject.GetComponent<TextMesh>().text, true);

        Action = node.Action;
        ActionName = node.ActionName;
        CheckState = node.CheckState;

        base.SaveNodeData(ref node); //save data of aspects from base class
    }
}
