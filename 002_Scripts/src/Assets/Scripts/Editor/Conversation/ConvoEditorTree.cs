using System.Collections.Generic;
using UnityEngine;

public class ConvoEditorTree
{
	public Dictionary<int, GameObject> mTree;

	private int mNextAvailId;

	public ConversationEditorNode mRoot;

	public GameObject mConvoTreeInstance;

	//<summary>
	//ConvoEditorTree-Constructor
	//
	//Creates a tree to contain all of the nodes present in a Conversation Editor instance
	//like a "Canvas" or other similar object.
	//
	//</summary>
	////////////////////////////////////////////////////////
	public ConvoEditorTree()
	{
		mTree = new Dictionary<int, GameObject>();
	}//end-ConvoEditorTree()


	public void updateNextAvailableID(int latestID)
	{
		if (latestID >= mNextAvailId) { mNextAvailId = latestID + 1; }
	}

	public int getNextAvailableID()
	{
		int id = mNextAvailId;
		mNextAvailId++;
		return id;
	}

	public void setRoot(ConversationEditorNode node) { mRoot = node; }

	public void Clear()
	{
		mRoot = null;
		mTree.Clear();
		mNextAvailId = 0;
	}
}
