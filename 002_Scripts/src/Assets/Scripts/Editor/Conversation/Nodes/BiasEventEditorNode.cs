using System;
using UnityEngine;

public class BiasEventEditorNode : ConversationEditorNode
{
    ////////////////////////////////////////////////////////
    //Initialize-Function (variation 1)
    //
    //Used when a completely new node is being created.
    //Overridden  version of "Initialize" function from 
    //the parent class which the BiasEventEditorNode inherits
    //off of. Recieves and updates nodeObject via
    //passed-by-value pointer.
    ////////////////////////////////////////////////////////
    public override void Initialize(GameObject nodeObject)
    {
        // Calls the "Initialize" function of the ConversationEditorNode class, which is the class that the BiasEventEditorNode class inherits from
        base.Initialize(nodeObject);
        type = ConversationNodeTypes.BiasEvent;

        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = "Bias Event";

        // Sets a placeholder text for the bias event name
        transform.Find("BiasEventName").gameObject.GetComponent<TextMesh>().text = "Enter Bias Event Name";

        // Sets a placeholder text for the bias event node type
        nodeObject.transform.Find("BiasEventType").gameObject.GetComponent<TextMesh>().text = BiasEventNodeType.None.ToString();

        // Sets the horizontal (depending on how long the text is) and vertical scale of the node
        UpdateScale();
    }

    ////////////////////////////////////////////////////////
    //Initialize-Function (variation 2)
    //
    //Used when the node is being loaded from an existing
    //Conversation Tree. Overridden version of "Initialize"
    //function from the parent class which the 
    //BiasEventEditorNode inherits off of. Recieves and
    //updates nodeObject via passed-by-value pointer.
    ////////////////////////////////////////////////////////
    public override void Initialize(XMLDataNode node, GameObject nodeObject)
    {
        // Determine this node is specifically designated for a bias event
        type = ConversationNodeTypes.BiasEvent;

        // Store the bias event into the "Bias Event" text in the bias event pop-up box that appears
        transform.Find("BiasEventName").gameObject.GetComponent<TextMesh>().text = node.BiasEventName;

        // Store the bias event node type into the "Bias Event Node Type" text in the bias event pop-up box that appears
        transform.Find("BiasEventType").gameObject.GetComponent<TextMesh>().text = node.BiasEventType.ToString();

        // Calls the "Initialize" function of the ConversationEditorNode class, which is the class that the BiasEventEditorNode class inherits from
        base.Initialize(node, nodeObject);

        // Sets the horizontal (depending on how long the text is) and vertical scale of the node
        UpdateScale();
    }

    ////////////////////////////////////////////////////////
    //UpdateScale-Function
    //
    //Adjusts the scale of the bias event node to accomodate 
    //the text of the node label.
    ////////////////////////////////////////////////////////
    public void UpdateScale()
    {
        base.UpdateScale(new System.Collections.Generic.List<int>());
    }//end-UpdateScale

    public override void SaveNodeData(ref XMLDataNode node)
    {
        // Store the bias event's name of the node into the node's save data
        node.BiasEventName = transform.Find("BiasEventName").gameObject.GetComponent<TextMesh>().text;
        // Store the bias event's type of the node into the node's save data
        node.BiasEventType = (BiasEventNodeType)Enum.Parse(typeof(BiasEventNodeType), transform.Find("BiasEventType").gameObject.GetComponent<TextMesh>().text, true);

        // Save the common node data
        base.SaveNodeData(ref node);
    }
}
