using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Structure that contains all the conversation nodes required for the conversation
/// ConversationEditorNode is referenced within the hieararchy view, which allows us to have a persistant data storage container
/// </summary>
public class ConversationEditorTree
{
    // Key mTree is Node Id, Value is the node's GameObject
    public Dictionary<int, GameObject> mTree;
    public ConversationEditorNode mRoot;
    public GameObject conversationTreeInstance;

    public ConversationEditorTree()
    {
        mTree = new Dictionary<int, GameObject>();
    }

    public void setRoot(ConversationEditorNode node)
    {
        mRoot = node;
    }

    public void Clear()
    {
        mRoot = null;
        mTree.Clear();
    } 
}
