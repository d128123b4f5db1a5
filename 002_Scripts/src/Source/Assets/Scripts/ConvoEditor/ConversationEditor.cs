using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using System.Xml.Schema;
using System.Xml.Serialization;


//! The main ConversationEditor that handles all running of the Conversation system
public class ConversationEditor : GameSystem
{
    public bool pDirty { get; set; }

    public static bool EditorRunning = false;
    public static Hashtable mConversations;
    public static ConversationEditor m_singleton;
    public static ConvoEditorTree convoTree; //! The mConvoTree members contains all ConversationEditorNodes in the current conversation
    public static string charName;
    public List<string> mOpenableConversationNames;
    public static ConversationType convoType;


    private static string CONVOEDITORPATH = "Conversations/";
    private static string BIAS_EXAMPLES_PATH = "/Resources/Bias/BiasExamples/";
    private static string CRITICAL_BIASES_PATH = "/Resources/Bias/CriticalBiases/";
    private const float NODEYSPACING = 1.5f;

    public static bool mConversationLoaded; //! Used to determine if the new button should be grayed out or not.
    public static bool PlacedNewNode;
    public bool mLoaded;
    public ConversationSaveData mLoadedConversationData;

    //Prefabs for all the ConversationEditorNodes
    //A single prefab works for all node types because it has every box needed and only shows the ones currently being used
    //We assume that the prefabs won't be needed once the conversations are edited
    public GameObject prefabChoiceNode;
    public GameObject prefabDialogueNode;
    public GameObject prefabDataNode;
    public GameObject prefabItemNode;
    public GameObject prefabQuestNode;
    public GameObject prefabAnimationNode;
    public GameObject prefabStatusNode;
    public GameObject prefabBiasNode;
    public GameObject prefabCriticalBiasNode;
    public GameObject prefabBossNode;
    public GameObject prefabCriticalBiasStatusNode;
    public GameObject prefabWolframNode;
    public GameObject prefabBiasEventNode;

    //Other prefabs used by the ConversationEditor
    public GameObject prefabLineRenderer; //! The purple lines between nodes.
    public GameObject prefabPeg; //! The pegs that dragged lines get attached to.

    public GameObject prefabGoldStar;
    public GameObject prefabSilverStar;

    private GameObject convoTestCharacterGameObject;

    public GameObject prefabDefaultConversationCharacter;


    //! Set up singleton and other initial properties.
    void Start()
    {
        // Only the first instance becomes m_singleton, but every instance's Start still resets the
        // shared static state below.
        if (m_singleton == null)
        {
            m_singleton = this;
        }
        EditorRunning = true;
        PlacedNewNode = true;
        mLoaded = false;
        mConversationLoaded = false;

        mConversations = new Hashtable();
        mLoadedConversationData = new ConversationSaveData();
        mOpenableConversationNames = new List<string>();

        convoTree = new ConvoEditorTree();

        // The early return only skips the emptiness check; all the state above is already set up.
        if (!File.Exists("QuestObjectives.txt"))
        {
            Debug.LogWarning("Objectives.txt not found. Run 'Main Game.unity' scene before continuing");
            return;
        }
        if (File.ReadAllText("QuestObjectives.txt").Equals(""))
        {
            Debug.LogWarning("Objectives.txt is empty. Run 'Main Game.unity' scene before continuing");
        }
    }

    //! Refreshes conversations list if not loaded already
    void Update()
    {
        // Runs once, on the first frame. It needs Conversations.m_singleton and both prefabs
        // assigned by then.
        if (!mLoaded)
        {
            RefreshConversations();
            // The test character is placed at (500, 500, 500), away from the origin.
            convoTestCharacterGameObject = Instantiate(prefabDefaultConversationCharacter,
                new Vector3(500f, 500f, 500f), prefabDefaultConversationCharacter.transform.rotation);
            Character charScript = convoTestCharacterGameObject.GetComponent<Character>();
            string resourceTempPath = charScript.mGivenName.ToLower();
            if (charScript.mFamilyName != "")
                resourceTempPath = resourceTempPath + "_" + charScript.mFamilyName.ToLower();
            convoTestCharacterGameObject.name = charScript.mDisplayName;
            charName = convoTestCharacterGameObject.name;
            LoadBiasExamples();
            mLoaded = true;
        }
    }
    void OnGUI()
    {

    }

    //! Creates the conversation tree (what is traversed).
    public void CreateConvoEditorTree(ConversationEditorNode node)
    {
        convoTree.mConvoTreeInstance = new GameObject("ConversationTree");
        convoTree.setRoot(node);
        mConversationLoaded = true;
    }

    //! Used to create a new ConversatioNTree from scrath using no already available ConversationNodes
    public void CreateConvoEditorTree(ConversationSaveData treeData)
    {
        // All nodes are built before any line, because CreateLines looks each child up in mTree by
        // ID and a child listed later in the data would not exist yet.
        convoType = treeData._data.Type;
        convoTree.mConvoTreeInstance = new GameObject("ConversationTree");
        foreach (XMLDataNode node in treeData._data.ConversationTree) //Create nodes.
        {
            CreateConvoEditorNode(node);
        }
        foreach (XMLDataNode node in treeData._data.ConversationTree) //Create lines between all nodes.
        {
            CreateLines(node);
        }
        UpdateAllLines(); //Connect up all the lines.
        // The tree now matches the loaded data, so nothing is unsaved.
        m_singleton.pDirty = false;
    }

    //! Used to destroy all nodes in the tree.
    public void DestroyConvoEditorTree()
    {
        // Unity's bool conversion is false both for null and for an already destroyed object.
        if (convoTree.mConvoTreeInstance)
        {
            convoTree.Clear();
            DestroyImmediate(convoTree.mConvoTreeInstance);
        }
    }

    //! Used to create a new node of the specified type in the conversation editor
    public static void CreateNewConvoEditorNode(ConversationNodeTypes nodeType)
    {
        ConversationEditorNode node;
        GameObject newGameObject;

        // An unknown type falls back to the dialogue prefab and its base component.
        switch (nodeType)
        {
            case ConversationNodeTypes.Choice:
                newGameObject = Instantiate(m_singleton.prefabChoiceNode);
                node = newGameObject.GetComponent<ChoiceEditorNode>();
                break;
            case ConversationNodeTypes.Dialogue:
                newGameObject = Instantiate(m_singleton.prefabDialogueNode);
                node = newGameObject.GetComponent<DialogueEditorNode>();
                break;
            case ConversationNodeTypes.Data:
                newGameObject = Instantiate(m_singleton.prefabDataNode);
                node = newGameObject.GetComponent<DataEditorNode>();
                break;
            case ConversationNodeTypes.Item:
                newGameObject = Instantiate(m_singleton.prefabItemNode);
                node = newGameObject.GetComponent<ItemEditorNode>();
                break;
            case ConversationNodeTypes.Quest:
                newGameObject = Instantiate(m_singleton.prefabQuestNode);
                node = newGameObject.GetComponent<QuestEditorNode>();
                break;
            case ConversationNodeTypes.Animation:
                newGameObject = Instantiate(m_singleton.prefabAnimationNode);
                node = newGameObject.GetComponent<AnimationEditorNode>();
                break;
            case ConversationNodeTypes.Status:
                newGameObject = Instantiate(m_singleton.prefabStatusNode);
                node = newGameObject.GetComponent<StatusEditorNode>();
                break;
            case ConversationNodeTypes.Bias:
                newGameObject = Instantiate(m_singleton.prefabBiasNode);
                node = newGameObject.GetComponent<BiasEditorNode>();
                break;
            case ConversationNodeTypes.CriticalBias:
                newGameObject = Instantiate(m_singleton.prefabCriticalBiasNode);
                node = newGameObject.GetComponent<CriticalBiasEditorNode>();
                break;
            case ConversationNodeTypes.Boss:
                newGameObject = Instantiate(m_singleton.prefabBossNode);
                node = newGameObject.GetComponent<BossEditorNode>();
                break;
            case ConversationNodeTypes.CriticalBiasStatus:
                newGameObject = Instantiate(m_singleton.prefabCriticalBiasStatusNode);
                node = newGameObject.GetComponent<CriticalBiasStatusEditorNode>();
                break;
            case ConversationNodeTypes.BiasEvent:
                newGameObject = Instantiate(m_singleton.prefabBiasEventNode);
                node = newGameObject.GetComponent<BiasEventEditorNode>();
                break;
            default:
                Debug.Log("ConversationEditor - CreateConvoEditorNode -- Unsupported node type found");
                newGameObject = Instantiate(m_singleton.prefabDialogueNode);
                node = newGameObject.GetComponent<ConversationEditorNode>();
                break;
        }
        PlacedNewNode = false;
        //Initialize all UI elements.
        node.Initialize(newGameObject);
        //Set the Node ID
        node.NodeID = convoTree.getNextAvailableID();
        // This runs before the node is in the tree and hides both markers unless the ID already
        // matches the stored start or continue node.
        m_singleton.SetStartContinue(node);
        // The first node of an empty tree creates the container object, which has to exist before
        // the parenting below.
        if (convoTree.mTree.Count == 0)
        {
            m_singleton.CreateConvoEditorTree(node);
        }
        //Make the parent the Conversation Tree.

        node.transform.parent = convoTree.mConvoTreeInstance.transform;
        convoTree.mTree.Add(node.NodeID, node.gameObject);

        // The first node becomes both start and continue. The markers are refreshed again because
        // the earlier call ran before these IDs were set.
        if(convoTree.mTree.Count == 1)
        {
            m_singleton.mLoadedConversationData._data.StartNode = node.NodeID;
            m_singleton.mLoadedConversationData._data.ContinueNode = node.NodeID;
            m_singleton.SetStartContinue(node.GetComponent<ConversationEditorNode>());
        }
       
        // The data entry is added only after the node is in mTree, because SaveNodes looks every
        // entry up there by ID.
        XMLDataNode xmlNode = new XMLDataNode();
        ConversationSaveData.InitializeXMLNode(ref xmlNode);
        xmlNode.NodeType = nodeType;
        xmlNode.Id = node.NodeID;
        m_singleton.mLoadedConversationData.AddXMLDataNode(xmlNode);
        // Writes the current state of every node's UI back into the conversation data.
        m_singleton.SaveNodes();
    }

    //! Creates a new node based on existing node data 
    public void CreateConvoEditorNode(XMLDataNode nodeData)
    {
        ConversationEditorNode node;
        GameObject newGameObject;
        switch (nodeData.NodeType)
        {
            case ConversationNodeTypes.Choice:
                newGameObject = Instantiate(this.prefabChoiceNode);
                ChoiceEditorNode choiceNode = newGameObject.GetComponent<ChoiceEditorNode>();
                choiceNode.Initialize(nodeData, newGameObject);
                node = choiceNode;
                //We don't use Start and Continue for Choices
                node.transform.Find("StartContinue").transform.Find("StartHolder").transform.Find("Start").gameObject.SetActive(false);
                node.transform.Find("StartContinue").transform.Find("ContinueHolder").transform.Find("Continue").gameObject.SetActive(false);
                break;
            case ConversationNodeTypes.Dialogue:
                newGameObject = Instantiate(this.prefabDialogueNode);
                DialogueEditorNode dialogueNode = newGameObject.GetComponent<DialogueEditorNode>();
                dialogueNode.Initialize(nodeData, newGameObject);
                node = dialogueNode;
                break;
            case ConversationNodeTypes.Data:
                newGameObject = Instantiate(this.prefabDataNode);
                DataEditorNode dataNode = newGameObject.GetComponent<DataEditorNode>();
                dataNode.Initialize(nodeData, newGameObject);
                node = dataNode;
                break;
            case ConversationNodeTypes.Item:
                newGameObject = Instantiate(this.prefabItemNode);
                ItemEditorNode itemNode = newGameObject.GetComponent<ItemEditorNode>();
                itemNode.Initialize(nodeData, newGameObject);
                node = itemNode;
                break;
            case ConversationNodeTypes.Quest:
                newGameObject = Instantiate(this.prefabQuestNode);
                QuestEditorNode questNode = newGameObject.GetComponent<QuestEditorNode>();
                questNode.Initialize(nodeData, newGameObject);
                node = questNode;
                break;
            case ConversationNodeTypes.Animation:
                newGameObject = Instantiate(this.prefabAnimationNode);
                AnimationEditorNode animationNode = newGameObject.GetComponent<AnimationEditorNode>();
                animationNode.Initialize(nodeData, newGameObject);
                node = animationNode;
                break;
            case ConversationNodeTypes.Status:
                newGameObject = Instantiate(this.prefabStatusNode);
                StatusEditorNode statusNode = newGameObject.GetComponent<StatusEditorNode>();
                statusNode.Initialize(nodeData, newGameObject);
                node = statusNode;
                break;
            case ConversationNodeTypes.Bias:
                newGameObject = Instantiate(this.prefabBiasNode);
                BiasEditorNode biasNode = newGameObject.GetComponent<BiasEditorNode>();
                biasNode.Initialize(nodeData, newGameObject);
                node = biasNode;
                break;
            case ConversationNodeTypes.CriticalBias:
                newGameObject = Instantiate(this.prefabCriticalBiasNode);
                CriticalBiasEditorNode cbNode = newGameObject.GetComponent<CriticalBiasEditorNode>();
                cbNode.Initialize(nodeData, newGameObject);
                node = cbNode;
                break;
            case ConversationNodeTypes.Boss:
                newGameObject = Instantiate(this.prefabBossNode);
                BossEditorNode bossNode = newGameObject.GetComponent<BossEditorNode>();
                bossNode.Initialize(nodeData, newGameObject);
                node = bossNode;
                break;
            case ConversationNodeTypes.CriticalBiasStatus:
                newGameObject = Instantiate(this.prefabCriticalBiasStatusNode);
                CriticalBiasStatusEditorNode cbStatusNode = newGameObject.GetComponent<CriticalBiasStatusEditorNode>();
                cbStatusNode.Initialize(nodeData, newGameObject);
                node = cbStatusNode;
                break;
            case ConversationNodeTypes.BiasEvent:
                newGameObject = Instantiate(this.prefabBiasEventNode);
                BiasEventEditorNode beNode = newGameObject.GetComponent<BiasEventEditorNode>();
                beNode.Initialize(nodeData, newGameObject);
                node = beNode;
                break;


            default:
                Debug.Log("ConversationEditor - CreateConvoEditorNode -- Unsupported node type found");
                newGameObject = Instantiate(this.prefabDialogueNode);
                node = newGameObject.GetComponent<ConversationEditorNode>();
                break;
        }
        node.NodeID = nodeData.Id;
        SetStartContinue(node);
        //Set the parent to the Conversation Tree.
        node.transform.parent = convoTree.mConvoTreeInstance.transform;
        // The first node read from the data becomes root.
        if (convoTree.mTree.Count == 0)
        {
            convoTree.setRoot(node);
        }
        // The loaded ID is registered with the tree before it enters mTree, so IDs from the file
        // and new ones are handled together.
        convoTree.updateNextAvailableID(node.NodeID);
        convoTree.mTree.Add(node.NodeID, node.gameObject);
    }

    //! Used to destroy a node in the conversation
    public void DeleteConvoEditorNode(ConversationEditorNode nodeToDelete)
    {

        // When the root goes, the first other node in mTree's enumeration order becomes root; with
        // no other node the root stays null.
        if (nodeToDelete == convoTree.mRoot)
        {
            convoTree.mRoot = null;
            foreach (GameObject go in convoTree.mTree.Values)
            {
                ConversationEditorNode cen = go.GetComponent<ConversationEditorNode>();
                if (cen.NodeID != nodeToDelete.NodeID)
                {
                    convoTree.mRoot = cen.GetComponent<ConversationEditorNode>();
                    break;
                }
            }
        }

        // SetStartNode looks up the previous start node in mTree, so this has to run while the
        // deleted node is still in mTree; it is only removed further down.
        if(nodeToDelete.NodeID == m_singleton.mLoadedConversationData._data.StartNode)
        {
            if(convoTree.mRoot != null)
                SetStartNode(convoTree.mRoot.NodeID);
            else
                m_singleton.mLoadedConversationData._data.StartNode = 0;
        }

        if (nodeToDelete.NodeID == m_singleton.mLoadedConversationData._data.ContinueNode)
        {
            if (convoTree.mRoot != null)
                SetContinueNode(convoTree.mRoot.NodeID);
            else
                m_singleton.mLoadedConversationData._data.ContinueNode = 0;
        }

        //First we have the childen remove this node as their parent
        foreach (int childID in nodeToDelete.Children)
        {
            if (convoTree.mTree.ContainsKey(childID))
            {
                convoTree.mTree[childID].GetComponent<ConversationEditorNode>().Parents.Remove(nodeToDelete.NodeID);
            }
                
        }
        //Then, find those nodes in the tree and remove their line to the deleted node.
        for (var i = 0; i < nodeToDelete.Parents.Count; i++)
        {
            var parentNodeID = nodeToDelete.Parents[i];
            // Every ID in Parents must still be in mTree, or the lookup throws.
            ConversationEditorNode parentNode = convoTree.mTree[parentNodeID].GetComponent<ConversationEditorNode>();
            foreach (ConvoEditorPeg peg in parentNode.outPegs)
            {
                if (peg.Line != null && peg.Line.endPoint == nodeToDelete.gameObject)
                {
                    m_singleton.DisconnectNodes(parentNode, peg.Line.lineNumber);
                    i = -1; // each line taken off removes one entry, and a parent may hold two pegs: go over what is left
                }
            }
        }
        convoTree.mTree.Remove(nodeToDelete.NodeID);
        foreach(XMLDataNode xn in mLoadedConversationData._data.ConversationTree){
            if(xn.Id == nodeToDelete.NodeID){
                // Removing from the list inside foreach is only allowed because the loop breaks at
                // once.
                mLoadedConversationData._data.ConversationTree.Remove(xn);
                break;
            }
        }
        
        DestroyImmediate(nodeToDelete.gameObject);

        // With the last node gone the container object is destroyed and the flag cleared, so the
        // next new node builds a fresh container through CreateConvoEditorTree.
        if (convoTree.mTree.Count == 0)
        {
            DestroyImmediate(convoTree.mConvoTreeInstance);
            convoTree.setRoot(null);
            mConversationLoaded = false;
        }
    }

    //! Used to create a line between two ConversationNodes (Used when it was connected during editor play)
    public void CreateLine(ConversationEditorNode parentNode, ConversationEditorNode childNode, int lineNumber)
    {
        // The line object is a child of the parent node, so it moves and is destroyed along with
        // it.
        GameObject conversationEditorLineObject = new GameObject();
        conversationEditorLineObject.transform.parent = parentNode.transform;
        conversationEditorLineObject.name = "ConversationEditorLineGameObject " + lineNumber;
        ConversationEditorLineComponent clineRenderer = conversationEditorLineObject.AddComponent<ConversationEditorLineComponent>();
        clineRenderer.lineNumber = lineNumber;

        ConversationEditorLine line =
            new ConversationEditorLine(conversationEditorLineObject, parentNode.gameObject, childNode.gameObject, lineNumber);
        line.ConstructLine();
        // lineNumber is the peg index and must be within outPegs.
        parentNode.outPegs[lineNumber].Line = line;
    }

    //! Lets us destroy a line between two ConversatioNNodes.  (Used when it was disconnected during editor play).
    public void DestroyLine(ConversationEditorNode curNode, int pegIndex)
    {
        curNode.outPegs[pegIndex].Line.DestroyLine();
        curNode.outPegs[pegIndex].Line = null;
    }

    //! Used during conversation creation from data to create all lines between all nodes.
    public void CreateLines(XMLDataNode xmlNode)
    {
        ConversationEditorNode parentNode = convoTree.mTree[xmlNode.Id].GetComponent<ConversationEditorNode>();

        // i is the peg index and goes up for empty (-1) slots too, so Children[k] always lands on
        // peg k. Example: Children {5, -1, 7} puts node 5 on peg 0 and node 7 on peg 2, leaving
        // peg 1 empty.
        int i = 0;
        foreach (int child in xmlNode.Children)
        {
            if (child != -1)
            {
                ConversationEditorNode childNode = convoTree.mTree[child].GetComponent<ConversationEditorNode>();
                //Create a line and add it to the appropriate peg.
                CreateLine(parentNode, childNode, i);

                ++i;
            }
            else
                i++;
            
        }
    }

    //! Used twice during conversation creation, once to initialize all lines and again to set all their start/end points
    public static void UpdateAllLines()
    {
        foreach (GameObject go in convoTree.mTree.Values)
        {
            ConversationEditorNode cNode = go.GetComponent<ConversationEditorNode>();
            // Pegs are placed before lines, since the line ends follow the pegs.
            cNode.UpdatePegPositions();
            cNode.UpdateLinePositions();
        }
    }

    //! Used by the ConversationEditorWindow Class to allow us to create new (or connect to a non-existing node) and take other nodes as a child
    public void ConnectNodes(GameObject parentPegObject, GameObject childPegObject, int positionIndex)
    {
        // Both pegs must be direct children of their node objects.
        ConversationEditorNode parentNode = parentPegObject.transform.parent.GetComponent<ConversationEditorNode>();
        ConversationEditorNode childNode = childPegObject.transform.parent.GetComponent<ConversationEditorNode>();

        m_singleton.CreateLine(parentNode, childNode, positionIndex);
        //Can't make a self reference currently, this will cause an error

        //Alter connection data.
        int childID = childNode.NodeID;

        // The slot is overwritten, and any child already in it is not told it lost this parent.
        parentNode.Children[positionIndex] = childID;
        childNode.Parents.Add(parentNode.NodeID);
        m_singleton.pDirty = true;
    }

    //! Used by the conversation editor window class to disconnect two nodes that are currently attached to each-other
    public void DisconnectNodes(ConversationEditorNode curNode, int pegIndex)
    {
        ConversationEditorLine line = curNode.outPegs[pegIndex].Line;
        if (line != null)
        {
            ConversationEditorNode endNode = line.endPoint.GetComponent<ConversationEditorNode>();
            endNode.Parents.Remove(curNode.NodeID);
            DestroyLine(curNode, pegIndex);

            // The check looks for the ID in any slot, but only slot pegIndex is cleared to -1.
            if(curNode.Children.Contains(endNode.NodeID))
            {
                curNode.Children[pegIndex] = -1;
            }

            m_singleton.pDirty = true;
        }
    }

    //! Saves all in memory data for all nodes in the conversation.
    public void SaveNodes()
    {
        for (int i = 0; i < mLoadedConversationData._data.ConversationTree.Count; i++)
        {
            // The entry is copied to a local, passed by ref, and stored back at the end, so
            // whatever SaveNodeData assigns reaches the list.
            XMLDataNode node = mLoadedConversationData._data.ConversationTree[i];
            // Every XML entry must have a live node in mTree under the same ID, or this lookup
            // throws.
            GameObject currentNode = convoTree.mTree[node.Id];

            switch (node.NodeType)
            {
                case ConversationNodeTypes.Choice:
                    ChoiceEditorNode cnode = currentNode.GetComponent<ChoiceEditorNode>();
                    cnode.SaveNodeData(ref node);
                    break;

                case ConversationNodeTypes.Dialogue:
                    DialogueEditorNode dn = currentNode.GetComponent<DialogueEditorNode>();
                    dn.SaveNodeData(ref node);
                    break;

                case ConversationNodeTypes.Item:
                    ItemEditorNode ien = currentNode.GetComponent<ItemEditorNode>();
                    ien.SaveNodeData(ref node);
                    break;

                case ConversationNodeTypes.Quest:
                    QuestEditorNode qn = currentNode.GetComponent<QuestEditorNode>();
                    qn.SaveNodeData(ref node);
                    break;

                case ConversationNodeTypes.Animation:
                    AnimationEditorNode an = currentNode.GetComponent<AnimationEditorNode>();
                    an.SaveNodeData(ref node);
                    break;

                case ConversationNodeTypes.Status:
                    StatusEditorNode sn = currentNode.GetComponent<StatusEditorNode>();
                    sn.SaveNodeData(ref node);
                    break;

                case ConversationNodeTypes.Bias:
                    BiasEditorNode bn = currentNode.GetComponent<BiasEditorNode>();
                    bn.SaveNodeData(ref node);
                    break;

                case ConversationNodeTypes.CriticalBias:
                    CriticalBiasEditorNode cbn = currentNode.GetComponent<CriticalBiasEditorNode>();
                    cbn.SaveNodeData(ref node);
                    break;

                case ConversationNodeTypes.Boss:
                    BossEditorNode bossn = currentNode.GetComponent<BossEditorNode>();
                    bossn.SaveNodeData(ref node);
                    break;
                case ConversationNodeTypes.CriticalBiasStatus:
                    CriticalBiasStatusEditorNode cbsn = currentNode.GetComponent<CriticalBiasStatusEditorNode>();
                    cbsn.SaveNodeData(ref node);
                    break;
                case ConversationNodeTypes.Data:
                    DataEditorNode datan = currentNode.GetComponent<DataEditorNode>();
                    datan.SaveNodeData(ref node);
                    break;
                case ConversationNodeTypes.BiasEvent:
                    BiasEventEditorNode beNode = currentNode.GetComponent<BiasEventEditorNode>();
                    beNode.SaveNodeData(ref node);
                    break;
                default:
                    Debug.Log("ConversationEditor - SaveNodes -- Unsupported node type found");
                    break;
            }
            mLoadedConversationData._data.ConversationTree[i] = node;
        } 
    }

    //! Used to refresh all the conversations that can be opened in the editor (usually done after you open one).
    public void RefreshConversations()
    {
        // Both lists are emptied first. LoadDirectoryData logs an error for any name it already
        // holds, so stale entries would block reloads.
        mOpenableConversationNames.Clear();
        mConversations.Clear();
        // Relies on Conversations.m_singleton being set.
        Conversations.m_singleton.SetUpConversationHierarchy();
    }

    //! The function that is called by the conversation editor window when you open a conversation.
    public void OpenConversation(string conversationName) //open a conversation in runtime, called by the conversation editor
    {
        // The flag is set before anything can fail, so the "new" button state follows the request
        // even if the name is not found below.
        mConversationLoaded = true;
        DestroyConvoEditorTree();
        if (!Application.isEditor)
        {
            Conversations.m_singleton.LoadXML(conversationName);
        }
        else
        {
            // If the name is not found, the data loaded before is rebuilt unchanged.
            if (mConversations.Contains(conversationName))
            {
                mLoadedConversationData = (ConversationSaveData)mConversations[conversationName];
            }
            else
            {
                Debug.Log("ConversationEditor - Editor - Unable to find conversation -- " + conversationName);
            }
        }
        CreateConvoEditorTree(mLoadedConversationData);
        ConversationEditorCameraController.m_Singleton.RecenterCamera();
    }

    //! The function that is called by the conversation editor window when you create a conversation.
    public static void CreateConversation(string conversationName) //create a conversation in runtime, called by the conversation editor
    {
        mConversationLoaded = true;
        m_singleton.DestroyConvoEditorTree();
        m_singleton.mLoadedConversationData = new ConversationSaveData();
        m_singleton.mLoadedConversationData._data.Name = conversationName;
        m_singleton.mLoadedConversationData._data.Type = ConversationType.Dialogue;
        m_singleton.mLoadedConversationData._data.DirPath = "";
        m_singleton.mLoadedConversationData._data.ConversationTree = new List<XMLDataNode>();
        // A new conversation has no nodes; the tree container is only created when the first node
        // is added.
        m_singleton.mLoadedConversationData._data.NumberOfFailsAllowed = 2;
      
    }

    //! The function that is called by the conversation editor window when you save a conversation.
    public static void SaveConversation(string saveName)
    {
        // Nodes are only read back once Update has finished its first-frame setup.
        if(m_singleton.mLoaded)
        {
            m_singleton.SaveNodes();
        }
        if (!Application.isEditor)
        {
            m_singleton.SaveConversationClient(saveName);
        }
        else
        {
            // In the editor the save goes under GetName(), e.g. "TheConversations/Intro". Outside
            // it, it goes under CONVOEDITORPATH, e.g. "Conversations/Intro".
            m_singleton.SaveConversationEditor(saveName); //save a conversation in runtime, called by the conversation editor
        }
        m_singleton.pDirty = false;
    }

    //! The function called by the save conversation function if the save happens within the editor scene.
    public void SaveConversationEditor(string saveName) //save a conversation in runtime, called by the conversation editor
    {
        if (mLoadedConversationData != null)
        {
            mLoadedConversationData._data.Name = saveName;
            SaveSystem.ForceSaveOfSystemObject(m_singleton, GetName() + "/" + mLoadedConversationData._data.Name);
        }
    }

    //! The function called by the save conversation function if the save happens outside the editor.
    public void SaveConversationClient(string saveName) //save a conversation in runtime, called by the conversation editor
    {
        if (mLoadedConversationData != null)
        {
            mLoadedConversationData._data.Name = saveName;
            SaveSystem.ForceSaveOfSystemObject(m_singleton, CONVOEDITORPATH + mLoadedConversationData._data.Name);
        }
    }
    
    //! The function called by the save conversation window dropdown that allows you to change the conversation's type.
    public void SetConversationType(ConversationType type)
    {
        if (mLoadedConversationData != null)
        {
            mLoadedConversationData._data.Type = type;
            convoType = type;
        }
    }

    //! Returns the currently loaded conversation's name.
    public string GetConversationName()
    {
        return mLoadedConversationData._data.Name;
    }

    /*! GameSystem methods.  Done in this class because we want the ability to save with an arbitrary name when the
        ConversationEditor button is clicked (forceful save).
    */

    //! Gets the conversation's save data.  Refer to SaveConversation
    public override object GetSaveData() // Called by serialization behavior class, to get what needs to be saved in a serializable object.
    {
        // A fresh object is returned, but ConversationTree is the same list instance, not a copy.
        ConversationSaveData data = new ConversationSaveData();
        data._data.StartNode = mLoadedConversationData._data.StartNode;
        data._data.ContinueNode = mLoadedConversationData._data.ContinueNode;
        data._data.Name = mLoadedConversationData._data.Name;
        data._data.Primary = mLoadedConversationData._data.Primary;
        data._data.Type = mLoadedConversationData._data.Type;
        data._data.DirPath = mLoadedConversationData._data.DirPath;
        data._data.ConversationTree = mLoadedConversationData._data.ConversationTree;
        data._data.NumberOfFailsAllowed = mLoadedConversationData._data.NumberOfFailsAllowed;
        return data;
    }

    //! Returns a list of the bias examples that can be found in the prefab folder for biases.
    public string[] LoadBiasExamples()
    {
        if (Application.isEditor)
        {
            List<string> filePaths = new List<string>();

            // Only prefabs exactly one folder down are listed; files directly in BiasExamples are
            // skipped. Example: ".../BiasExamples/Group/Foo.prefab" gives "Foo". A missing folder
            // throws. Outside the editor the result is null.
            string[] arrayOfDirPaths = Directory.GetDirectories(Application.dataPath + BIAS_EXAMPLES_PATH);

            foreach (string path in arrayOfDirPaths)
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                FileInfo[] fileInfo = dir.GetFiles("*.prefab");
                foreach (FileInfo fi in fileInfo)
                {
                    string actualFilePath = Path.GetFileNameWithoutExtension(fi.Name);
                    filePaths.Add(actualFilePath);
                }
            }

            return filePaths.ToArray();
        }
        return null;
    }

    //! Gets a list of all the Critical Biases available to custom load
    public string[] LoadCriticalBiases()
    {
        if (Application.isEditor)
        {
            List<string> filePaths = new List<string>();

            DirectoryInfo dir = new DirectoryInfo(Application.dataPath + CRITICAL_BIASES_PATH);

                // GetFiles without a search option is not recursive, so only top-level prefabs are
                // listed.
                FileInfo[] fileInfo = dir.GetFiles("*.prefab");
                foreach (FileInfo fi in fileInfo)
                {
                    string actualFilePath = Path.GetFileNameWithoutExtension(fi.Name);
                    filePaths.Add(actualFilePath);
                }

            return filePaths.ToArray();
        }
        return null;
    }

    //! Called at game start to load all the directory contents into memory.
    public override void LoadDirectoryData(object[] toLoad)// builds directory listing of save files.
    {

        for (int i = 0; i < toLoad.Length; i++)
        {
            ConversationSaveData file = (ConversationSaveData)toLoad[i];
            // The first conversation with a given name wins; later ones are logged and left out.
            if (!mConversations.Contains(file._data.Name))
            {
                mConversations.Add(file._data.Name, file);
            }
            else
            {
                Debug.LogError("A conversation with the name " + file._data.Name + 
                    " already exists.  This generally means the xml file name differs from the xml name data. See Jordan. ");
            }
        }
    }

    //! Depreceated.
    public override void LoadSaveData(object toLoad) // takes what is written in serializable file and reads it (from first run)
    {

        // Only the data and type are replaced; the node tree on screen is not rebuilt here.
        ConversationSaveData csd = (ConversationSaveData)toLoad;
        mLoadedConversationData = csd;
        convoType = csd._data.Type;
    }

    //! Gets the save data type from the save data in the conversation.
    public override Type GetSaveDataType()
    {
        return typeof(ConversationSaveData);
    }

    //! Gets the name of the conversation editor.
    public override string GetName()
    {
        return "TheConversations";
    }

    //! Gets the alternative name of the conversation editor.
    public override string GetAltName()
    {
        return "TheConversations";
    }

    //! Calculates the angle direction between a character and another direction, used for camera positioning in the dialogue scene.
    public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        // The sign of (fwd × targetDir) · up gives the side. Example: fwd (0,0,1), target (1,0,0),
        // up (0,1,0) gives 1; parallel vectors give 0.
        float dir = Vector3.Dot(Vector3.Cross(fwd, targetDir), up);

        if (dir > 0.0f)
        {
            return 1.0f;
        }
        else if (dir < 0.0f)
        {
            return -1.0f;
        }
        else
        {
            return 0.0f;
        }
    }

    //! Sets the Start/Continue box on a node to one being the starting or continuing node, or to remove but not replace the sentence.
    public void SetStartContinue(ConversationEditorNode node)
    {
        //Check if we should set or unset the start.
        if(node.NodeID == m_singleton.mLoadedConversationData._data.StartNode)
        {
            node.transform.Find("StartContinue").transform.Find("StartHolder").gameObject.SetActive(true);
        }
        else
            node.transform.Find("StartContinue").transform.Find("StartHolder").gameObject.SetActive(false);

        //Check if we should set or unset to continue.
        if(node.NodeID == m_singleton.mLoadedConversationData._data.ContinueNode)
        {
            node.transform.Find("StartContinue").transform.Find("ContinueHolder").gameObject.SetActive(true);
        }
        else
            node.transform.Find("StartContinue").transform.Find("ContinueHolder").gameObject.SetActive(false);
    }

    //! Sets the start node of the conversation, used when starting the dialogue scene.
    public void SetStartNode(int nodeID)
    {
        // The new node is refreshed first and then the previous one, so only the new one keeps the
        // marker. If both IDs match, the same node is refreshed twice. The previous ID must still
        // be in mTree.
        int last = mLoadedConversationData._data.StartNode;
        mLoadedConversationData._data.StartNode = nodeID;
        SetStartContinue(convoTree.mTree[nodeID].GetComponent<ConversationEditorNode>());
        SetStartContinue(convoTree.mTree[last].GetComponent<ConversationEditorNode>());
    }

    //! Sets the continue node of the conversation, used when starting the dialogue scene.
    public void SetContinueNode(int nodeID)
    {
        int last = mLoadedConversationData._data.ContinueNode;
        mLoadedConversationData._data.ContinueNode = nodeID;
        SetStartContinue(convoTree.mTree[nodeID].GetComponent<ConversationEditorNode>());
        SetStartContinue(convoTree.mTree[last].GetComponent<ConversationEditorNode>());
    }
}
