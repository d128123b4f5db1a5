using UnityEngine;

/// <summary>
/// A node with one out peg per choice: outPegs[i] belongs to choiceObjects[i], and Children[i] is
/// where that choice leads.
/// </summary>
public class ChoiceEditorNode : ConversationEditorNode
{
    public GameObject choiceObject;
    public string Speaker { get; set; }
    public System.Collections.Generic.List<GameObject> choiceObjects;

    ////////////////////////////////////////////////////////
    //Initialize-Function (variation 1)
    //
    //Used when a completely new node is being created.
    //Overridden  version of "Initialize" function from 
    //the parent class which the ChoiceEditorNode inherits
    //off of. Recieves and updates nodeObject via
    //passed-by-value pointer.
    ////////////////////////////////////////////////////////
    public override void Initialize(GameObject nodeObject)
    {
        // Calls the "Initialize" function of the ConversationEditorNode class, which is the class that the ChoiceEditorNode class inherits from
        base.Initialize(nodeObject);
        // The base Initialize already called CreateOutPeg, which is empty here. So outPegs is
        // empty until AddChoice below makes the first peg, matching the single -1 child slot the
        // base created.
        type = ConversationNodeTypes.Choice;

        // The 'list' if you will is a clump of GameObjects that
        // encompasses all of the choices that are being presented to the player.
        choiceObjects = new System.Collections.Generic.List<GameObject>();

        // Add a placeholder multiple choice option so that the node starts with one choice
        AddChoice("example", 0);

        // If this is a main storyline "cutscene" conversation, only Jamal can speak
        if (ConversationEditor.convoType == ConversationType.Cutscene)
        {
            Speaker = "JAMAL";
        }
        // Else if this is NOT the main storyline "cutscene" conversation, only the other unnamed, unimportant NPC can speak
        else if (ConversationEditor.convoType == ConversationType.Dialogue)
        {
            Speaker = "NOT JAMAL";
        }

        // If convoType is neither Cutscene nor Dialogue, Speaker is left unset and that is what is
        // shown.
        nodeObject.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = Speaker;

        // Sets a placeholder text for the node type name
        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = ConversationNodeTypes.Choice.ToString();

        // Sets the horizontal (depending on how long the text is) and vertical scale of the node
        UpdateScale();
    }

    ////////////////////////////////////////////////////////
    //Initialize-Function (variation 2)
    //
    //Used when the node is being loaded from an existing
    //Conversation Tree. Overridden version of "Initialize"
    //function from the parent class which the 
    //ChoiceEditorNode inherits off of. Recieves and
    //updates nodeObject via passed-by-value pointer.
    ////////////////////////////////////////////////////////
    public override void Initialize(XMLDataNode node, GameObject nodeObject)
    {
        // Calls the "Initialize" function of the ConversationEditorNode class, which is the class that the ChoiceEditorNode class inherits from
        base.Initialize(node, nodeObject);
        type = ConversationNodeTypes.Choice;

        // The 'list' if you will is a clump of GameObjects that
        // encompasses all of the choices that are being presented to the player.
        choiceObjects = new System.Collections.Generic.List<GameObject>();

        // Store speaker name in this node
        Speaker = node.Speaker;

        // Sets the text above the multiple choice boxes as the speaker's name
        nodeObject.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = Speaker;

        // Initialize multiple choice boxes and variables
        int i = 0;              // index of the multiple choice option being added
        int maxTextLength = 0;  // used to store the maximum text length of all the multiple choice options

        // For each multiple choice option stored in the data node
        foreach (string choice in node.Choices)
        {
            // Track the longest multiple choice option text
            if (choice.Length > maxTextLength)
            {
                maxTextLength = choice.Length;
            }

            // Add the multiple choice option to its own child object
            AddChoice(choice, i);

            // The index follows file order, so the shown number and peg index match node.Choices.
            i++;
        }

        // Sets the horizontal (depending on how long the text is) and vertical scale of the node
        Vector3 planeScale = new Vector3(1 + ((float)maxTextLength / 20), 1, 1);
        // Width grows by 1 for every 20 characters: a 40-character longest choice gives an x scale
        // of 3.
        transform.Find("PlaneParent").transform.localScale = planeScale;
        // Sets the PlaneParent scale again, from every choice text plus the label.
        UpdateScale();
    }

    ////////////////////////////////////////////////////////
    //AddChoice-Function
    //
    //Dynamically add new choices to the Multiple Choice Node
    ////////////////////////////////////////////////////////
    public void AddChoice(string choiceText, int index)
    {
        // Create multiple choice option
        GameObject newChoice = Instantiate(choiceObject);
        newChoice.transform.parent = null;

        // Store multiple choice option textual data
        newChoice.GetComponent<TextMesh>().text = choiceText;

        // Store its specific number to display on the conversation tree
        newChoice.transform.Find("ChoiceNumber").gameObject.GetComponent<TextMesh>().text = ((index + 1).ToString() + ":");

        // Calculate and set where the multiple choice option should be displayed
        Vector3 choiceOffset = new Vector3(-0.5f, (-1.8f - (index * 2)) / 4, 0);
        Vector3 choiceScale = new Vector3(0.125f, 0.125f, 0.125f);
        newChoice.transform.localScale = choiceScale;
        // Index 0 sits 0.45 below the node, index 1 sits 0.95 below, and each further choice is
        // 0.5 lower. All choices are 0.5 to the left.
        newChoice.transform.position = base.gameObject.transform.position + choiceOffset;
        // Setting transform.parent keeps the world pose. So the scale and position set above,
        // while the parent was null, are kept as they are.
        newChoice.transform.parent = base.gameObject.transform;

        // Store the instantiated value in a list for safekeeping
        choiceObjects.Add(newChoice);

        // Creates a peg that allows the NPC command the player to proceed to the next conversation node if the player inputs that specific option
        CreateChoiceNodeOutPeg();

        UpdatePegPositions();
        ConversationEditor.m_singleton.pDirty = true;
    }//end-AddChoice

    ////////////////////////////////////////////////////////
    //RemoveChoice-Function
    //
    //Dynamically removes new choices to the Multiple Choice 
    //Node
    ////////////////////////////////////////////////////////
    public void RemoveChoice(int index)
    {
        // Destroy the multiple choice option object
        Destroy(choiceObjects[index]);

        // Remove the multiple choice option from the list where it is stored
        choiceObjects.RemoveAt(index);
        // DisconnectNodes gets the choice index, which is also the out peg index. That peg is
        // still in outPegs here; it is destroyed only below. Later choices shift down one place in
        // every list, so the lists stay aligned.
        ConversationEditor.m_singleton.DisconnectNodes(this, index);

        // Remove node from the child list
        if (index < Children.Count)
        {
            // AddChoice never adds to Children, so a choice can have no Children entry. The check
            // stops RemoveAt from going out of range.
            Children.RemoveAt(index);
        }

        // Remove the visual peg that connects the multiple choice option objects
        DestroyEditorNodeOutPeg(index);

        // Recalculate the position of the pegs after destroying the node and pegs
        UpdatePegPositions();
    }//end-RemoveChoice

    ////////////////////////////////////////////////////////
    //CreateOutPeg-Function
    //
    //Overridden version of "CreateOutPeg" function from 
    //the parent class which the ChoiceEditorNode inherits
    //(basically a dud function)
    ////////////////////////////////////////////////////////
    public override void CreateOutPeg()
    {
        // This is intentionally left blank because the out pegs of a multiple choice node are created
        // one per choice in AddChoice
    }

    ////////////////////////////////////////////////////////
    //CreateChoiceNodeOutPeg-Function
    //
    //Creates a peg that allows the NPC command the player to 
    //proceed to the next conversation node if the player 
    //inputs that specific option
    ////////////////////////////////////////////////////////
    public void CreateChoiceNodeOutPeg()
    {
        // Create the out peg
        GameObject newTransform = Instantiate(ConversationEditor.m_singleton.prefabPeg);
        newTransform.transform.GetComponent<ConvoEditorPeg>().Type = PegType.OutPeg;
        // Index is taken before the add, so it equals this peg's 0-based position in outPegs at
        // creation time. The name's number is 1-based.
        newTransform.transform.GetComponent<ConvoEditorPeg>().Index = outPegs.Count;

        // Set the node as the parent
        newTransform.transform.parent = transform;
        newTransform.name = "ConvoEditorPeg-OUT " + (outPegs.Count + 1);

        // Add the out peg as an object that the multiple choice node can interact with
        outPegs.Add(newTransform.GetComponent<ConvoEditorPeg>());
    }//end-CreateOutPeg

	////////////////////////////////////////////////////////
	//UpdateScale-Function
	//
	//Adjusts the scale of the choice node to accomodate 
	//the text of the choices to show.
	////////////////////////////////////////////////////////
	public void UpdateScale()
    {
        System.Collections.Generic.List<int> sizes = new System.Collections.Generic.List<int>();
        foreach (GameObject choice in choiceObjects)
        {
            sizes.Add(choice.GetComponent<TextMesh>().text.Length);
        }
        // For example, choices of 12 and 30 characters with a 10-character label give sizes 12, 30
        // and 25. The longest is 30, so the width is 11.5 and the plane x scale is 2.5.
        base.UpdateScale(sizes);
    }//end-UpdateScale

    public override void SaveNodeData(ref XMLDataNode node)
    {
        // Collects the text of the multiple choice options
        System.Collections.Generic.List<string> choices = new System.Collections.Generic.List<string>();
        // Choices are saved in list order, so saved choice i still matches outPegs[i] and
        // Children[i].
        foreach (GameObject choice in choiceObjects)
        {
            // Store each multiple choice option text that the user has inputted into the program
            choices.Add(choice.GetComponent<TextMesh>().text);
        }

        node.Choices = choices;

        // Store the speaker name shown on the node
        node.Speaker = transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text;
        // The speaker is read back from the shown text, so any edit made to that text is what gets
        // saved.
        Speaker = node.Speaker;

        // Save the common node data
        base.SaveNodeData(ref node);
    }
}
