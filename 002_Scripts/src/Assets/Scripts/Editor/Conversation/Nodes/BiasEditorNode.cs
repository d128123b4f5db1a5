using System.Collections.Generic;
using UnityEngine;

public class BiasEditorNode : ConversationEditorNode
{
    public string BiasName { get; set; }

    ////////////////////////////////////////////////////////
    //Initialize-Function (variation 1)
    //
    //Used when a completely new node is being created.
    //Overridden  version of "Initialize" function from 
    //the parent class which the BiasEditorNode inherits
    //off of. Recieves and updates nodeObject via
    //passed-by-value pointer.
    ////////////////////////////////////////////////////////
    public override void Initialize(GameObject nodeObject)
    {
        // Calls the "Initialize" function of the ConversationEditorNode class, which is the class that the BiasEditorNode class inherits from
        base.Initialize(nodeObject);
        type = ConversationNodeTypes.Bias;
        BiasName = "";

        // Sets a placeholder text for the bias name
        nodeObject.transform.Find("Bias").gameObject.GetComponent<TextMesh>().text = (BiasName).ToString();

        // Sets a placeholder text for the node type name
        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = ConversationNodeTypes.Bias.ToString();

        // Sets the horizontal (depending on how long the text is) and vertical scale of the node
        UpdateScale();
    }

    ////////////////////////////////////////////////////////
    //Initialize-Function (variation 2)
    //
    //Used when the node is being loaded from an existing
    //Conversation Tree. Overridden version of "Initialize"
    //function from the parent class which the 
    //BiasEditorNode inherits off of. Recieves and
    //updates nodeObject via passed-by-value pointer.
    ////////////////////////////////////////////////////////
    public override void Initialize(XMLDataNode node, GameObject nodeObject)
    {
        type = ConversationNodeTypes.Bias;

        // Store the value of BiasName in the node to BiasName in the "bias" pop-up box that appears
        BiasName = node.BiasName;

        // Sets the text for the bias name
        nodeObject.transform.Find("Bias").gameObject.GetComponent<TextMesh>().text = (BiasName).ToString();

        // Calls the "Initialize" function of the ConversationEditorNode class, which is the class that the BiasEditorNode class inherits from
        base.Initialize(node, nodeObject);

        // Sets the horizontal (depending on how long the text is) and vertical scale of the node
        UpdateScale();
    }

    ////////////////////////////////////////////////////////
    //UpdateScale-Function
    //
    //Adjusts the scale of the bias node to accomodate 
    //the text of the bias to show.
    ////////////////////////////////////////////////////////
    public void UpdateScale()
    {
        List<int> sizes = new List<int>();
        sizes.Add(BiasName.Length);

        base.UpdateScale(sizes);
    }//end-UpdateScale

    public override void SaveNodeData(ref XMLDataNode node)
    {
        // Store the text in the bias pop-up text box of which bias this node will 
        // add to the player's conversation bias depending on how the player answers
        node.BiasName = transform.Find("Bias").gameObject.GetComponent<TextMesh>().text;

        BiasName = node.BiasName;

        // Save the common node data
        base.SaveNodeData(ref node);
    }
}
