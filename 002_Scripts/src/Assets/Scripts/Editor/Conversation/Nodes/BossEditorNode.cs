using System;
using System.Collections.Generic;
using UnityEngine;

public class BossEditorNode : ConversationEditorNode
{
    public GameObject trueObject;
    public GameObject falseObject;
    public string Item { get; set; }
    public string Bias { get; set; }
    public string Dialogue = "Select Item";
    public BossBattleType BossType { get; set; }

    void Start()
    {
    }

    ////////////////////////////////////////////////////////
    //Initialize-Function (variation 1)
    //
    //Used when a completely new node is being created.
    //Overridden  version of "Initialize" function from 
    //the parent class which the BossEditorNode inherits
    //off of. Recieves and updates nodeObject via
    //passed-by-value pointer.
    ////////////////////////////////////////////////////////
    public override void Initialize(GameObject nodeObject)
    {
        // Calls the "Initialize" function of the ConversationEditorNode class, which is the class that the BossEditorNode class inherits from
        base.Initialize(nodeObject);

        // Adds a second empty child so there is one child for each of the true/false out pegs
        Children.Add(-1);

        type = ConversationNodeTypes.Boss;

        // Sets a placeholder text for the boss node type
        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = ConversationNodeTypes.Boss.ToString();

        // Sets a placeholder text for the item name
        nodeObject.transform.Find("ItemName").gameObject.GetComponent<TextMesh>().text = "None";

        // Sets a placeholder text for the bias name
        nodeObject.transform.Find("BiasName").gameObject.GetComponent<TextMesh>().text = "None";

        // Sets a placeholder text for the boss node type
        nodeObject.transform.Find("BossType").gameObject.GetComponent<TextMesh>().text = "ITEM";

        // Sets the horizontal (depending on how long the text is) and vertical scale of the node
        UpdateScale();
    }

    ////////////////////////////////////////////////////////
    //Initialize-Function (variation 2)
    //
    //Used when the node is being loaded from an existing
    //Conversation Tree. Overridden version of "Initialize"
    //function from the parent class which the 
    //BossEditorNode inherits off of. Recieves and
    //updates nodeObject via passed-by-value pointer.
    ////////////////////////////////////////////////////////
    public override void Initialize(XMLDataNode node, GameObject nodeObject)
    {
        // Calls the "Initialize" function of the ConversationEditorNode class, which is the class that the BossEditorNode class inherits from
        base.Initialize(node, nodeObject);

        type = ConversationNodeTypes.Boss;

        // Determine if BossType is a Bias or an Item
        BossType = node.BossType;

        // If the boss type just so happens to be an item
        if (BossType == BossBattleType.Item)
        {
            // Show the item name and hide the bias name
            transform.Find("ItemName").gameObject.SetActive(true);
            transform.Find("BiasName").gameObject.SetActive(false);

            // Set type to item, as well as display this visually to the admin
            nodeObject.transform.Find("BossType").gameObject.GetComponent<TextMesh>().text = "ITEM";

            // Store the value of ActionName in the node to Item in the "Item Selection" pop-up box that appears
            Item = node.ActionName;

            // Set the Item name
            nodeObject.transform.Find("ItemName").gameObject.GetComponent<TextMesh>().text = Item;
        }
        // Else if the boss type just so happens to be a bias
        else if (BossType == BossBattleType.Bias)
        {
            // Hide the item name and show the bias name
            transform.Find("ItemName").gameObject.SetActive(false);
            transform.Find("BiasName").gameObject.SetActive(true);

            // Set type to bias, as well as display this visually to the admin
            nodeObject.transform.Find("BossType").gameObject.GetComponent<TextMesh>().text = "BIAS";

            // Store the value of ActionName in the node to Bias in the "Bias Selection" pop-up box that appears
            Bias = node.ActionName;

            // Set the Bias name
            nodeObject.transform.Find("BiasName").gameObject.GetComponent<TextMesh>().text = Bias;
        }

        // Sets a placeholder text for the boss node type
        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = ConversationNodeTypes.Boss.ToString();
    }

    ////////////////////////////////////////////////////////
    //CreateOutPeg-Function
    //
    //Overrides the function of the parent class 
    //"ConversationEditorNode" of the same name
    ////////////////////////////////////////////////////////
    public override void CreateOutPeg()
    {
        GameObject newTransform;

        // Create the true out peg, and set its class variables
        newTransform = Instantiate(ConversationEditor.m_singleton.prefabPeg);
        newTransform.transform.GetComponent<ConvoEditorPeg>().Type = PegType.OutPeg;
        //This is true
        newTransform.transform.GetComponent<ConvoEditorPeg>().Index = 0;

        // Set the node as the parent
        newTransform.transform.parent = transform;
        newTransform.name = "ConvoEditorPeg-OUT-TRUE";

        // Add the true out peg as an object that the boss/bias battle node can interact with
        outPegs.Add(newTransform.GetComponent<ConvoEditorPeg>());

        // Create the true game objects that diplay "TRUE" on the boss node
        GameObject trueGo = Instantiate(trueObject);

        // Correctly position the text such that it is readable for the user
        trueGo.transform.Rotate(new Vector3(-90, 0, 0));
        trueGo.transform.parent = newTransform.transform;
        trueGo.transform.localPosition = new Vector3(-0.52f, 0, 1.33f);
        trueGo.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);

        // Create the false out peg, and set its class variables
        newTransform = Instantiate(ConversationEditor.m_singleton.prefabPeg);
        newTransform.transform.GetComponent<ConvoEditorPeg>().Type = PegType.OutPeg;
        //This is false
        newTransform.transform.GetComponent<ConvoEditorPeg>().Index = 1;

        // Set the node as the parent
        newTransform.transform.parent = transform;
        newTransform.name = "ConvoEditorPeg-OUT-FALSE";

        // Add the false out peg as an object that the boss/bias battle node can interact with
        outPegs.Add(newTransform.GetComponent<ConvoEditorPeg>());

        // Create the false game objects that diplay "FALSE" on the boss node
        GameObject falseGo = Instantiate(falseObject);

        // Correctly position the text such that it is readable for the user
        falseGo.transform.Rotate(new Vector3(-90, 0, 0));
        falseGo.transform.parent = newTransform.transform;
        falseGo.transform.localPosition = new Vector3(-0.58f, 0, 1.33f);
        falseGo.transform.localScale = new Vector3(0.25f, 0.25f, 2.5f);
    }//end-CreateOutPeg

    public override void SaveNodeData(ref XMLDataNode node)
    {
        // If Boss Type reads "ITEM", it is an item
        if (transform.Find("BossType").gameObject.GetComponent<TextMesh>().text == "ITEM")
        {
            // Set boss type to "Item"
            node.BossType = BossBattleType.Item;
            BossType = node.BossType;

            // Set the Item name to the selected item from the pop-up box
            node.ActionName = transform.Find("ItemName").gameObject.GetComponent<TextMesh>().text;
            Item = node.ActionName;
        }
        // Else if Boss Type reads "BIAS", it is a bias
        else if (transform.Find("BossType").gameObject.GetComponent<TextMesh>().text == "BIAS")
        {
            // Set boss type to "Bias"
            node.BossType = BossBattleType.Bias;
            BossType = node.BossType;

            // Set the Bias name to the selected bias from the pop-up box
            node.ActionName = transform.Find("BiasName").gameObject.GetComponent<TextMesh>().text;
            Bias = node.ActionName;
        }

        // Save the common node data
        base.SaveNodeData(ref node);
    }

    ////////////////////////////////////////////////////////
    //UpdateScale-Function
    //
    //Adjusts the scale of the boss node to accomodate 
    //the text of the node label only, since the item and
    //bias names are of a fixed width right now.
    ////////////////////////////////////////////////////////
    public void UpdateScale()
    {
        base.UpdateScale(new System.Collections.Generic.List<int>());
    }//end-UpdateScale
}
