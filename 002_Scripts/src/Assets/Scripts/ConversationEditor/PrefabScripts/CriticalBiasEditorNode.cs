using System.Collections.Generic;
using UnityEngine;
using RData;

public class CriticalBiasEditorNode : ConversationEditorNode
{

    public string criticalBiasName { get; set; }
    public GameObject continueObject;
    public GameObject correctObject;
    public GameObject incorrectObject;

    public override void Initialize(GameObject nodeObject) {
        base.Initialize(nodeObject); //Run code from base class
        //Create an empty child entry for the outpeg
        Children.Add(-1);
        Children.Add(-1); //we need two outpegs

        type = ConversationNodeTypes.CriticalBias; //set the node type

        criticalBiasName = ""; //set default name to an empty
        nodeObject.transform.Find("CriticalBias").gameObject.GetComponent<TextMesh>().text = criticalBiasName.ToString(); //set its name on the prefab

        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = ConversationNodeTypes.CriticalBias.ToString();

        UpdateScale(); //update the scale of the box
    }

    public override void Initialize(XMLDataNode node, GameObject nodeObject) {
        type = ConversationNodeTypes.CriticalBias; //set the node type
        criticalBiasName = node.BiasName; //get name from passed in node
        nodeObject.transform.Find("CriticalBias").gameObject.GetComponent<TextMesh>().text = criticalBiasName.ToString(); //set its name on the prefab
        base.Initialize(node, nodeObject); //Run code from base class
        UpdateScale(); //update the scale of the box
    }

    public void UpdateScale() {
        List<int> lengths = new List<int>();

        lengths.Add(criticalBiasName.Length);

        base.UpdateScale(lengths); //update the scale of the box
    }

    public override void CreateOutPeg() {
        //Single out peg for the CriticalBias node
        GameObject m_outPeg1 = Object.Instantiate(ConversationEditor.m_singleton.prefabPeg) as GameObject;
        m_outPeg1.transform.GetComponent<ConvoEditorPeg>().Type = PegType.OutPeg; //set node type to output
        m_outPeg1.transform.GetComponent<ConvoEditorPeg>().Index = 0; //set its index to the correct place
        m_outPeg1.transform.parent = this.transform; //set its parent to be this node
        m_outPeg1.name = "ConvoEditorPeg-OUT-CONTINUE"; //set the name of this node
        outPegs.Add(m_outPeg1.GetComponent<ConvoEditorPeg>()); //Add this outpeg to the list

        //create the correct object
        GameObject m_correctObject = Object.Instantiate(correctObject) as GameObject;
        m_correctObject.transform.Rotate(new Vector3(-90.0f, 0.0f, 0.0f)); //lets rotate the buttons
        m_correctObject.transform.parent = m_outPeg1.transform; //parent it to the outpeg
        m_correctObject.transform.localPosition = new Vector3(-0.52f, 0, 1.33f); //make sure it is in the correct place
        m_correctObject.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f); //set the scale for the button text

        //Single out peg for the CriticalBias node
        GameObject m_outPeg2 = Object.Instantiate(ConversationEditor.m_singleton.prefabPeg) as GameObject;
        m_outPeg2.transform.GetComponent<ConvoEditorPeg>().Type = PegType.OutPeg; //set node type to output
        m_outPeg2.transform.GetComponent<ConvoEditorPeg>().Index = 1; //set its index to the correct place
        m_outPeg2.transform.parent = this.transform; //set its parent to be this node
        m_outPeg2.name = "ConvoEditorPeg-OUT-CORRECT"; //set the name of this node
        outPegs.Add(m_outPeg2.GetComponent<ConvoEditorPeg>()); //Add this outpeg to the list

        //create the continue object
        GameObject m_continueObject = Object.Instantiate(continueObject) as GameObject;
        m_continueObject.transform.Rotate(new Vector3(-90.0f, 0.0f, 0.0f)); //lets rotate the buttons
        m_continueObject.transform.parent = m_outPeg2.transform; //parent it to the outpeg
        m_continueObject.transform.localPosition = new Vector3(-0.57f, 0, 1.33f); //make sure it is in the correct place
        m_continueObject.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f); //set the scale for the button text

        //Single out peg for the CriticalBias node
        GameObject m_outPeg3 = Object.Instantiate(ConversationEditor.m_singleton.prefabPeg) as GameObject; 
        m_outPeg3.transform.GetComponent<ConvoEditorPeg>().Type = PegType.OutPeg; //set node type to output
        m_outPeg3.transform.GetComponent<ConvoEditorPeg>().Index = 2; //set its index to the correct place
        m_outPeg3.transform.parent = this.transform; //set its parent to be this node
        m_outPeg3.name = "ConvoEditorPeg-OUT-INCORRECT"; //set the name of this node
        outPegs.Add(m_outPeg3.GetComponent<ConvoEditorPeg>()); //Add this outpeg to the list

        //create the incorrect object
        GameObject m_incorrectObject = Object.Instantiate(incorrectObject) as GameObject;
        m_incorrectObject.transform.Rotate(new Vector3(-90.0f, 0.0f, 0.0f)); //lets rotate the buttons
        m_incorrectObject.transform.parent = m_outPeg3.transform; //parent it to the outpeg
        m_incorrectObject.transform.localPosition = new Vector3(-0.57f, 0, 1.33f); //make sure it is in the correct place
        m_incorrectObject.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f); //set the scale for the button text
    }

    public override void SaveNodeData(ref XMLDataNode node) {
        node.BiasName = this.transform.Find("CriticalBias").gameObject.GetComponent<TextMesh>().text;
        criticalBiasName = node.BiasName;
        base.SaveNodeData(ref node); //save data of aspects from base class
    }
}
