using System.Collections.Generic;
using UnityEngine;

public class AnimationEditorNode : ConversationEditorNode
{
	public string animToPlay { get; set; }
	public bool isPlayer { get; set; }

	////////////////////////////////////////////////////////
	//Initialize-Function (variation 1)
	//
	//Used when a completely new node is being created.
	//Overridden  version of "Initialize" function from 
	//the parent class which the AnimationEditorNode inherits
	//off of. Recieves and updates nodeObject via
	//passed-by-value pointer.
	////////////////////////////////////////////////////////
	public override void Initialize(GameObject nodeObject)
	{
		// Calls the "Initialize" function of the ConversationEditorNode class, which is the class that the AnimationEditorNode class inherits from
		base.Initialize(nodeObject);
		type = ConversationNodeTypes.Animation;
		animToPlay = ActionAnimation.INVALID.ToString();

		// Sets a placeholder text for the animation name
		nodeObject.transform.Find("Animation").gameObject.GetComponent<TextMesh>().text = (animToPlay).ToString();

		// Sets a placeholder text for the speaker name
		nodeObject.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = "NOT JAMAL";

		// Sets a placeholder text for the node type name
		nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = ConversationNodeTypes.Animation.ToString();

		// Sets the horizontal (depending on how long the text is) and vertical scale of the node
		UpdateScale();
	}

	////////////////////////////////////////////////////////
	//Initialize-Function (variation 2)
	//
	//Used when the node is being loaded from an existing
	//Conversation Tree. Overridden version of "Initialize"
	//function from the parent class which the 
	//AnimationEditorNode inherits off of. Recieves and
	//updates nodeObject via passed-by-value pointer.
	////////////////////////////////////////////////////////
	public override void Initialize(XMLDataNode node, GameObject nodeObject)
	{
		// Set type to "Animation"
		type = ConversationNodeTypes.Animation;

		// Store the value of ActionName in the node to animToPlay in the "animation" pop-up box that appears
		animToPlay = node.ActionName;

		// Determine if either Jamal or not Jamal is starting the conversation
		isPlayer = node.isPlayer;

		// Give node type name
		nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = ConversationNodeTypes.Animation.ToString();

		if(!isPlayer)
		{
			// Give non-main character name
			nodeObject.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = "NOT JAMAL";
		}
		else
		{
			// Give main character name
			nodeObject.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = "JAMAL";
		}

		// Set animation name
		nodeObject.transform.Find("Animation").gameObject.GetComponent<TextMesh>().text = node.ActionName;

		// Calls the "Initialize" function of the ConversationEditorNode class, which is the class that the AnimationEditorNode class inherits from
		base.Initialize(node, nodeObject);

		// Sets the horizontal (depending on how long the text is) and vertical scale of the node
		UpdateScale();
	}

	////////////////////////////////////////////////////////
	//UpdateScale-Function
	//
	//Adjusts the scale of the animation node to accomodate 
	//the text of the animation to show.
	////////////////////////////////////////////////////////
	public void UpdateScale()
	{
		List<int> sizes = new List<int>();
		sizes.Add((animToPlay).ToString().Length);

		base.UpdateScale(sizes);
	}//end-UpdateScale

	public override void SaveNodeData(ref XMLDataNode node)
    {
		node.ActionName = transform.Find("Animation").gameObject.GetComponent<TextMesh>().text; 

		// If the speaker text box does not read "JAMAL", then store whether or not Jamal is the
		// speaker on the text conversation tree
		if (transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text != "JAMAL")
        {
			node.isPlayer = false;
		}
		else
        {
			node.isPlayer = true;
        }
		
		// Save the common node data
		base.SaveNodeData(ref node);
    }
}
