using System.Collections.Generic;
using UnityEngine;
using RData;

public class CriticalBiasStatusEditorNode : ConversationEditorNode
{
    public GameObject trueObject;
    public GameObject falseObject;

    public Actions Action { get; set; }
    public string CriticalBiasToCheck { get; set; }
    public string StateToMatch { get; set; }

    public override void Initialize(GameObject nodeObject) {
        base.Initialize(nodeObject); //Run code from base class
        //Create an empty child entry for the outpeg
        Children.Add(-1);

        type = ConversationNodeTypes.CriticalBiasStatus; //set the node type

        nodeObject.transform.Find("CriticalBias").gameObject.GetComponent<TextMesh>().text = CriticalBiasToCheck; //set its name on the prefab
        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = ConversationNodeTypes.CriticalBiasStatus.ToString();
        UpdateScale();
    }

    public override void Initialize(XMLDataNode node, GameObject nodeObject) {
        type = ConversationNodeTypes.CriticalBiasStatus; //set the node type
        CriticalBiasToCheck = node.CriticalBiasToCheck; //get name from passed in node
        StateToMatch = node.CriticalBiasStateToMatch; //set state
        transform.Find("CriticalBias").gameObject.GetComponent<TextMesh>().text = CriticalBiasToCheck;
        transform.Find("BiasState").gameObject.GetComponent<TextMesh>().text = StateToMatch;
        base.Initialize(node, nodeObject);
        UpdateScale();
    }

    public override void CreateOutPeg() {
        //Single out peg for the true branch
        GameObject m_outPeg = Object.Instantiate(ConversationEditor.m_singleton.prefabPeg) as GameObject;
        m_outPeg.transform.GetComponent<ConvoEditorPeg>().Type = PegType.OutPeg; //set node type to output
        m_outPeg.transform.GetComponent<ConvoEditorPeg>().Index = 0; //set its index to the correct place
        m_outPeg.transform.parent = this.transform; //set its parent to be this node
        m_outPeg.name = "ConvoEditorPeg-OUT-TRUE"; //set the name of this node
        outPegs.Add(m_outPeg.GetComponent<ConvoEditorPeg>()); //Add this outpeg to the list

        //create the true object
        GameObject m_trueObject = Object.Instantiate(trueObject) as GameObject;
        m_trueObject.transform.Rotate(new Vector3(-90.0f, 0.0f, 0.0f)); //lets rotate the buttons
        m_trueObject.transform.parent = m_outPeg.transform; //parent it to the outpeg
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
        base.UpdateScale(lengths); //update the scale of the box
    }

    public override void SaveNodeData(ref XMLDataNode node) {
        node.CriticalBiasToCheck = this.transform.Find("CriticalBias").gameObject.GetComponent<TextMesh>().text;
        node.CriticalBiasStateToMatch = this.transform.Find("BiasState").gameObject.GetComponent<TextMesh>().text;
        CriticalBiasToCheck = node.CriticalBiasToCheck;
        StateToMatch = node.CriticalBiasStateToMatch;
        base.SaveNodeData(ref node);      
    }
}
