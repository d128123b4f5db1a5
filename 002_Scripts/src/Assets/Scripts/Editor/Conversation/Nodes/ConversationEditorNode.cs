using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for all editor nodes. Children[i] goes with outPegs[i], and Parents holds the ids whose
/// Children contain this node.
/// </summary>
public abstract class ConversationEditorNode : MonoBehaviour
{
//VARIABLE-BEGIN----------------------------------------
	public int NodeID { get; set; }

	public Vector2 Position { get; set; }

    // Ids of the nodes that have this node as a child
    public List<int> Parents;

    // Children node Id's that describe the next node in the conversation based on the choice that the player chose. const positional convention with the parent: child node 0 is connected to out peg 0
    public List<int> Children { get; set; }

    // Notes are attached on a node-by-node basis so any group of nodes could all have different notes
    public string Note { get; set; }

    // Name of the node
    public string Label { get; set; } //aka name

    // Type of the node the specific node is
    public ConversationNodeTypes type;

    // Inward peg where the lines from the parent nodes end
    public ConvoEditorPeg inPeg;

    // Offset from where the drag of the node started
    public Vector3 StartDragFrom { get; set; }

    // Whether the node is selected, which highlights it
    public bool selected;      

    // Use to prevent the clicking/dragging of a different conversation wheel alongside an already clicked/dragged multiple choice node
    public bool dragging;      

    // Highlight frame that is placed around the node while it is selected
    private GameObject highlight;

    /// <summary>
    /// Prefab copied by Highlight. The private highlight field holds the live copy.
    /// </summary>
    public GameObject mHighlight;

    // Outward pegs, one for each child connection. Each peg has its own line connected to the child node.
    public List<ConvoEditorPeg> outPegs;

//VARIABLE-END------------------------------------------

	private float mWidth = 10.0f;
	/// <summary>
	/// mWidth and mHeight are in the Plane's local space. UpdateScale changes mWidth; mHeight stays
	/// fixed.
	/// </summary>
	private float mHeight = 10.0f;
    private float mScale = 0.25f;
    /// <summary>
    /// Pegs sit half of this distance beyond the Plane edge.
    /// </summary>
    private float mOffset = 0.4f;       // Extra distance of the pegs from the edge of the plane
    /// <summary>
    /// The node's position when the current drag began. Update adds it back while moving the node.
    /// </summary>
    private Vector3 startPosition;

    // Used to check if the node has been placed in the canvas
    private bool mPlaced;               

    ////////////////////////////////////////////////////////
    //Initialize-Function (variation 1)
    //
    //Used when a completely new node is being created.
    //Passes the nodeObject by reference so that the 
    //calling ConversationTree.cs script to have its
    //data updated
    ////////////////////////////////////////////////////////
    public virtual void Initialize(GameObject nodeObject)
	{
        // Changes the size of the actual node (the collider and its' outward cube-frame) by a multitude, generically defined as mScale, which in this case means that the node is currently four times smaller than its' original size.
        transform.localScale = new Vector3(mScale, 1.0f, mScale);

        // Adds the child-node
        Children = new List<int>();
        // A new node starts with one child slot, matching the single out peg CreateOutPeg makes
        // below.
        Children.Add(-1);

        // Generates new instantiated pegs and pushes them onto a list
        outPegs = new List<ConvoEditorPeg>();

        // Initializes the parent node as empty
        Parents = new List<int>();
        Note = "";
        Label = "";

		// Load the other pegs
        CreateInPeg();
        // outPegs must exist before this call. Subclasses may override it to create no peg at all.
        CreateOutPeg();

        // The new node is not yet placed, so it follows the mouse until clicked
        mPlaced = false;
    }//end-Initialize

    ////////////////////////////////////////////////////////
    //Initialize-Function (variation 2)
    //
    //Used when the node is being loaded from an existing
    //Conversation Tree. Passes the nodeObject by reference 
    //so that the calling ConversationTree.cs script to have 
    //its data updated.
    ////////////////////////////////////////////////////////
    public virtual void Initialize(XMLDataNode node, GameObject nodeObject)
    {
        // Changes the size of the actual node (the collider and its' outward cube-frame) by a multitude, generically defined as mScale, which in this case means that the node is currently four times smaller than its' original size.
        transform.localScale = new Vector3(mScale, 1.0f, mScale);

        // Generates new instantiated pegs and pushes them onto a list
        outPegs = new List<ConvoEditorPeg>();

        // Obtain node id
        NodeID = node.Id;

        // Set node X,Y coordinate from the data node
        Position = node.Position;
        // Taken from the file, so the first drag starts from the loaded spot and not the origin.
        startPosition = Position;

        // Load the children of this node
        Children = node.Children;

        // Load the parents of this node
        Parents = node.Parents;

        // Set note for the node
        Note = node.Note;

        // Set the name of the node
        Label = node.Label;

        // Check if the node has a note, and in the event that it doesn't, set the node's note to an empty string
        if (Note == null)
        {
            // A missing note or label becomes an empty string, so later text and saves never see
            // null.
            Note = "";
        }

        // Check if the node has a name, and in the event that it doesn't, set the node's label to an empty string
        if (Label == null)
        {
            Label = "";
        }
        
        // Place the node and show its type and label
        nodeObject.transform.position = node.Position;
        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = node.NodeType.ToString() + " Node";
        // SaveNodeData and UpdateScale read the label from this TextMesh, not from the Label
        // property.
        nodeObject.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = Label;

        // Load the other pegs
        CreateInPeg();
        CreateOutPeg();

        // A loaded node is already placed
        mPlaced = true;
	}//end-Initialize

    ////////////////////////////////////////////////////////
    //CreateInPeg-Function
    //
    //Creates a peg to enter the node
    ////////////////////////////////////////////////////////
    public virtual void CreateInPeg()
    {
        // Create the peg being an In peg
        GameObject newTransform = Instantiate(ConversationEditor.m_singleton.prefabPeg);				newTransform.transform.GetComponent<ConvoEditorPeg>().Type = PegType.InPeg;

        // Set the node as the parent
        newTransform.transform.parent = transform;
        newTransform.name = "ConvoEditorPeg-IN";

        // Set it as the in peg for this node
        inPeg = newTransform.GetComponent<ConvoEditorPeg>();
    }

    ////////////////////////////////////////////////////////
    //CreateOutPeg-Function
    //
    //Creates a peg to proceed to the next node
    ////////////////////////////////////////////////////////
    public virtual void CreateOutPeg()
	{
        // Create the out peg
        GameObject newTransform = Instantiate(ConversationEditor.m_singleton.prefabPeg);
        newTransform.transform.GetComponent<ConvoEditorPeg>().Type = PegType.OutPeg;
        newTransform.transform.GetComponent<ConvoEditorPeg>().Index = outPegs.Count;

        // Set the node as the parent
        newTransform.transform.parent = transform;
        newTransform.name = "ConvoEditorPeg-OUT " + (outPegs.Count + 1);

        // Add the out peg as an object that the node can interact with
        outPegs.Add(newTransform.GetComponent<ConvoEditorPeg>());
	}//end-CreateOutPeg

    ////////////////////////////////////////////////////////
    //CreateEditorNodeOutPeg-Function
    //
    //Creates a peg to connect to aother node
    ////////////////////////////////////////////////////////
    public void CreateEditorNodeOutPeg(int totalOutPegs)
	{
        // Create the out peg
        GameObject newTransform = Instantiate(ConversationEditor.m_singleton.prefabPeg);
        newTransform.transform.GetComponent<ConvoEditorPeg>().Type = PegType.OutPeg;
        newTransform.transform.GetComponent<ConvoEditorPeg>().Index = outPegs.Count;

        // Set the node as the parent
        newTransform.transform.parent = transform;
        newTransform.name = "ConvoEditorPeg-OUT " + (outPegs.Count + 1);

        // Add the out peg as an object that the node can interact with
        outPegs.Add(newTransform.GetComponent<ConvoEditorPeg>());
    }//end-CreateOutPeg

    ////////////////////////////////////////////////////////
    //Destroy-Function
    //
    //Destroys a peg to disconnect node
    ////////////////////////////////////////////////////////
    public void DestroyEditorNodeOutPeg(int pegIndex)
    {
        // Safety precaution to ensure that the peg is in-fact not null
        if (outPegs[pegIndex] != null)
        {
            // Destory the peg
            ConvoEditorPeg removedPeg = outPegs[pegIndex];
            // Removing the peg shifts later pegs down one place, which keeps outPegs parallel to
            // Children when the caller removes the same index there. Their Index values are not
            // renumbered here.
            outPegs.RemoveAt(pegIndex);
            // Unity's Destroy waits until the end of the frame. The peg is already out of the
            // list, so UpdatePegPositions will not touch it.
            Destroy(removedPeg.gameObject);
        }
        // Log the error if the user ever attempts to remove a peg that is null
        else
        {
            // An index out of range throws before reaching here. Only a null entry is logged, and
            // the list is then left unchanged.
            Debug.Log("ConversationEditorNode - DestroyEditorNodeOutPeg - Unable to find peg of index " + pegIndex + " in outPegs list."); 
        }
    }//end-DestroyEditorNodeOutPeg

    ////////////////////////////////////////////////////////
    //Update-Function
    //
    //Main function called on an Update which constantly
    //checks for changes in the node's position to isolate
    //the node when it is selected (as in dragged) or to
    //extend the connected lines between the two nodes when
    //the node is placed (to a preferential position).
    ////////////////////////////////////////////////////////
    public void Update()
	{
        // Updates the positions of the pegs
        UpdatePegPositions();

        // Checks if the node is selected for editing
        if (selected)
        {
            // Highlights the selected node exteriorly
            Highlight();
        }
        // Else if the node is not selected but a highlight is still present
        else if (highlight != null)
        {
            // Remove the highlight that encompasses the nodes' element (the cube frame around the choice-node for example) 
            dragging = false;
            // The highlight is removed at once and the field is cleared, so the next selection
            // builds a new one. Clearing dragging stops a deselected node from following the
            // mouse.
            DestroyImmediate(highlight);
            highlight = null;
        }

        // Check if the node has not been placed yet AND the user clicks the left mouse button
        if (mPlaced == false && Input.GetMouseButtonDown(0))
        {
            // Places the node where it was clicked
            mPlaced = true;
        }

        // Allows the user to "drop" the chosen node to a position of their preference IF the user is currently dragging the node (holding down the left mouse button with the cursor on top of the node)
        if (dragging && Input.GetMouseButtonUp(0))
        {
            // The user no longer wants to drag the node as they have released the left mouse button that was previously being used to pick up the node AND place it somewhere else
            dragging = false;

            // Mark that a node has been placed
            ConversationEditor.PlacedNewNode = true;

            // The user has now officially placed the node, which forces it to update its lines which tether the node locally together
            ConversationEditor.UpdateAllLines();
        }

        // Move the node with the mouse if and only if the node is NOT placed or the conversation node is actively being dragged
        if (!mPlaced || dragging)
        {
            // Turn the mouse position of the cursor into a position in the game world
            Vector3 v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Keeps the node on the z = 0 plane.
            v.z = 0;

            // Offset from where the drag started
            Vector3 offset = StartDragFrom;
			// PlacedNewNode is static and becomes true on the first drop. Until then StartDragFrom
			// is ignored, so a new node follows the cursor directly.
			if (!ConversationEditor.PlacedNewNode)
			{
				offset = new Vector3(0f, 0f, 0f);
			}
            offset.z = 0;

            // Sets the position relative to the camera, offset, and the start position for the drag
            transform.position = v - offset + startPosition;
            // The node moves by the mouse's distance from StartDragFrom, starting from
            // startPosition. For example, start (3,2), StartDragFrom (5,5) and mouse (6,5) put the
            // node at (4,2). Position is kept equal to the transform so SaveNodeData stores the
            // dragged spot.
            Position = transform.position;

            // Whenever a node is moved, the lines on the local conversation tree canvas must be updated
            UpdateLinePositions();

            // Inform the canvas containing the local conversation tree that it must be updated to account for node movement
			ConversationEditor.m_singleton.pDirty = true;
        }
        else if(!dragging)
        {
            // startPosition is refreshed only while the node is at rest, so it stays fixed for a
            // whole drag. A placing click records it in the same frame.
            startPosition = Position;
        }
    }//end-Update

    ////////////////////////////////////////////////////////
    //UpdateScale-Function
    //
    //Adjusts the scale of the node to accomodate the longest
    //text shown on the node, including the node label.
    ////////////////////////////////////////////////////////
    public virtual void UpdateScale(List<int> sizes)
    {
        // Add the length of the node label (plus room for the node type header) to sizes
        sizes.Add(transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text.Length + 15);

        // Finds longest var in size and sets the scaling factor
        int length = 0;
        // The label entry was just added to the caller's list, so the caller's sizes also grows.
        foreach (int num in sizes)
        {
            // Keep the largest size
            if (num > length)
            {
                length = num;
            }
        }

        // Since the label adds 15, length is at least 15 and mWidth at least 10.75. A longest size
        // of 30 gives mWidth 11.5 and a plane x scale of 2.5.
        mWidth = 10 + ((float)length / 20);

        // Place the pegs on the edges of the node such that it accomodates the relative length of the text the admin has inputted.
        UpdatePegPositions();

        // Scales the plane of the node so that the text fits on it
        Vector3 planeScale = new Vector3(1 + ((float)length / 20), 1, 1);
        transform.Find("PlaneParent").transform.localScale = planeScale;
    }//end-UpdateScale

    ////////////////////////////////////////////////////////
    //UpdateLinePositions-Function
    //
    //Refreshes the lines that connect this node to its
    //parents and children so that they are in the correct
    //position given the change in this node.
    ////////////////////////////////////////////////////////
    public void UpdateLinePositions()
	{
        // Go through the nodes that are parents of this node
        foreach (int parentId in Parents)
		{
            // Find the out pegs of the parent that lead to this node
            ConversationEditorNode theParentNode = ConversationEditor.convoTree.mTree[parentId].GetComponent<ConversationEditorNode>();
			// A parent can lead to this node from more than one out peg, so every matching index
			// is rebuilt. This needs mTree[parentId] to exist, and outPegs[i] to have a Line
			// wherever Children[i] is this node.
			for (int i = 0; i < theParentNode.Children.Count; i++)
			{
				if (theParentNode.Children[i] == NodeID)
				{
                    // Rebuild the line between the parent and this node
					theParentNode.outPegs[i].Line.ConstructLine();
				}
			}
		}
        // Go through the out pegs that lead to the children of this node
        for (int i = 0; i < outPegs.Count; i++)
		{
            // If the out peg has a line connected to it
            ConversationEditorLine line = outPegs[i].Line;
			// Out pegs without a line are skipped. Children entries are not looked at here.
			if (line != null)
			{
                // Draws the lines between both the parent and the child node on the given canvas
                line.ConstructLine();
			}
		}
	}//end-UpdateLinePositions

    ////////////////////////////////////////////////////////
    //UpdatePegPositions-Function
    //
    //Updates the positions of out pegs that connect the nodes
    //together whenever a node is added or removed from the 
    //tree or the scaling factor of the conversation editor 
    //node is changed (ex. by adding more speech text).
    ////////////////////////////////////////////////////////
    public void UpdatePegPositions()
	{
        //Define base varaibles as transforms of the local node
		Transform trans = transform.Find("PlaneParent").transform.Find("Plane").transform;

        //Position of the in peg
        Vector3 position = new Vector3();

        // Set the in peg 
        position = trans.TransformPoint(new Vector3(0, 0, (mHeight + mOffset) / 2));
        // The in peg sits on the +z edge of the Plane's local space. With mHeight 10 and mOffset
        // 0.4 that is z = 5.2.
        inPeg.UpdatePegPosition(position);

        // Set the out peg
        Vector3 OutPegPosition = new Vector3();
        for (int i = 0; i < outPegs.Count; i++)
        {
            // Spread the out pegs evenly over the width of the node
            ConvoEditorPeg pegs = outPegs[i];
            // Out pegs sit at equal fractions of mWidth, never on the corners. With 3 pegs and
            // mWidth 10 they are at x = -2.5, 0 and 2.5. With no pegs the loop does not run.
            float x = ((i + 1) / ((float)outPegs.Count + 1)) * mWidth - (mWidth / 2);
            // The out pegs go on the opposite edge, at z = -5.2.
            OutPegPosition = trans.TransformPoint(new Vector3(x, 0, (-mHeight - mOffset) / 2));
            pegs.UpdatePegPosition(OutPegPosition);
        }
    }//end-UpdatePegPositions

    ////////////////////////////////////////////////////////
    //SaveNodeDataVariation-Function
    //
    //Of generic superclass type, handles saving the node's 
    //common data such as the position, the children, the
    //parents, the note attached and the label of the node.
    ////////////////////////////////////////////////////////
    public virtual void SaveNodeData(ref XMLDataNode node)
    {
		//Save the position, children and parents
		node.Position = Position;
		// Lists are reference types, so the data node and this node share these Children and
		// Parents lists.
		node.Children = Children;
        node.Parents = Parents;

		// save the note
		node.Note = Note;

        // Save the label shown on the node
        node.Label = transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text;
        // The label is read from the shown text, which may have been edited, and the property is
        // synced to it.
        Label = node.Label;
    }//end-SaveNodeDataVariation

    ////////////////////////////////////////////////////////
    //Highlight-Function
    //
    //Essentially just puts a highlight (cube-frame) on 
    //selected nodes to denote which node is active/selected.
    ////////////////////////////////////////////////////////
    public void Highlight()
	{
        // Only create the highlight if it does not exist yet
        if (highlight == null)
		{
            // Instantiate the highlight frame
			highlight = Instantiate(mHighlight);
			highlight.name = "HighlightEditor";

            // Make the highlight slightly larger than the plane and place it slightly below it
			Vector3 scaleOffset = new Vector3(0.1f, 0.1f, 0.1f);
            Vector3 posOffset = new Vector3(0f, 0.1f, 0f);

            // Attach the highlight to the plane parent of the node
            highlight.transform.parent = transform.Find("PlaneParent").transform;

            // Scale the highlight to the plane plus the scale offset
            highlight.transform.localScale = transform.Find("PlaneParent").transform.Find("Plane").transform.localScale + scaleOffset;

            // Position the highlight at the plane minus the position offset
            highlight.transform.localPosition = transform.Find("PlaneParent").transform.Find("Plane").transform.localPosition - posOffset;
        }
        return;
    }
}
