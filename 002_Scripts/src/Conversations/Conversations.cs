using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

#if UNITY_EDITOR
using UnityEditor;

#endif

public class Conversations : MonoBehaviour
{
    public static Conversations m_singleton;
    /// <summary>
    /// List of the conversation directories and their files
    /// </summary>
    public List<DirectoryHierarchy> ConversationHierarchy;
    public string SelectedDirectoryPath;
    private int m_id;
    const string EDITOR_SCRIPTS_PATH = "Assets/Resources/Scripts";
    const string STANDALONE_SCRIPTS_PATH = "/Scripts";
    private const string k_conversationResourceDirectory = "Assets/Prefabs/ConversationResources/";

    void Start()
    {
        if(m_singleton == null)
        {
            m_singleton = this;
        }
    }

    /// <summary>
    /// Recursively finds all children directories and their XML files and adds them to the hierarchy UI as a DirectoryHierarchy
    /// </summary>
    public void SetUpConversationHierarchy()
    {
        m_id = 0;
        ConversationHierarchy = new List<DirectoryHierarchy>();
        string conversationsPath = "TheConversations";

        if (!Application.isEditor)
        {
            conversationsPath = SaveSystem._FileLocation + "/TheConversations/";
            if (!Directory.Exists(conversationsPath))
            {
                    Directory.CreateDirectory(SaveSystem._FileLocation + "/TheConversations/");
            }

            SaveSystem.ForceLoadOfDirectory(ConversationEditor.m_singleton, typeof(ConversationSaveData));

            //Set up the directory structure to recreate stored file structure
            var dic = ConversationEditor.mConversations.GetEnumerator();
            while(dic.MoveNext())
            {
                    ConversationSaveData convoData = (ConversationSaveData)dic.Value;
                    SaveToDirectory(convoData);
            }

            RecursivelySetUpHierarchy(GetName().Remove(GetName().Length - 1), "TheConversations");
            return;
        }

        RecursivelySetUpHierarchy(GetName(), "TheConversations");

    }

    //needed for standalone builds: takes the structure we pulled from the streaming assets file path and constructs a copy of it in the persistent data path
    private void SaveToDirectory(ConversationSaveData convoData)
    {
        string[] dirs = convoData._data.DirPath.Split('/');

        string currentPath = GetName();
        for(int i = 1; i < dirs.Length; ++i)
        {
                currentPath = currentPath.Insert(currentPath.Length, dirs[i]);
                currentPath = currentPath.Insert(currentPath.Length, "/");

                if(!Directory.Exists(currentPath))
                {
                    Directory.CreateDirectory(currentPath);
                }
        }

        if(!File.Exists(currentPath + convoData._data.Name + ".xml"))
        {
                SaveSystem.SerializeObject(convoData, typeof(ConversationSaveData), convoData._data.DirPath + "/" + convoData._data.Name);
        }
    }

    /// <summary>
    /// Goes into the provided path and collects the files and sub directories
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    public void RecursivelySetUpHierarchy(string path, string name)
    {
        DirectoryHierarchy currenthierarchy = new DirectoryHierarchy();

        currenthierarchy.Files = new List<string>();
        currenthierarchy.Directories = new List<KeyValuePair<int, string>>();

        currenthierarchy.ID = m_id;
        ++m_id;

        currenthierarchy.Open = false;
        currenthierarchy.Name = name;
        currenthierarchy.DirPath = path;
        foreach(string filePath in Directory.GetFiles(path, "*.xml"))
        {
            currenthierarchy.Files.Add(filePath);
        }

        foreach(string dirPath in Directory.GetDirectories(path))
        {
            currenthierarchy.Directories.Add(new KeyValuePair<int, string>(m_id, dirPath));
            RecursivelySetUpHierarchy(dirPath, dirPath.Substring(path.Length + 1));
        }

        ConversationHierarchy.Add(currenthierarchy);
    }

    /// <summary>
    /// Adds all files to Conversation Editor's list of openable conversation names
    /// 
    /// In the editor the conversations are loaded from resources as well
    /// </summary>
    /// <param name="directory"></param>
    public void GetInfoFromDirectory(List<string> directory)
    {
        ConversationEditor.m_singleton.mOpenableConversationNames.Clear();
        ConversationEditor.mConversations.Clear();

        if (!Application.isEditor)
        {
            foreach(string item in directory)
            {
                    DirectoryInfo directoryInfo = new DirectoryInfo(item);
                    FileInfo[] files = directoryInfo.GetFiles("*.xml");
                foreach(FileInfo file in files)
                {
                    string fileName = Path.GetFileNameWithoutExtension(file.Name);
                    if(!ConversationEditor.m_singleton.mOpenableConversationNames.Contains(fileName))
                    {
                        ConversationEditor.m_singleton.mOpenableConversationNames.Add(fileName);
                    }
                }
            }
        }
        else
        {
            UnityEngine.Object[] convos = new UnityEngine.Object[directory.Count];
            int index = 0;
            foreach (string file in directory)
            {
                string resourcePath = file.Substring("Assets/Resources/".Length);
                resourcePath = resourcePath.Replace("\\", "/");
                resourcePath = resourcePath.Remove(resourcePath.Length - 4, 4);
                convos[index] = Resources.Load(resourcePath, typeof(TextAsset));
                ++index;
            }

            if (convos == null)
            {
                return;
            }
            object[] deserializedData = new object[directory.Count];
            index = 0;

            for (; index < directory.Count; ++index)
            {
                TextAsset txtAsset = (TextAsset)convos[index];
                if (txtAsset != null)
                {
                    deserializedData[index] = SaveSystem.DeserializeData(typeof(ConversationSaveData), txtAsset.text);
                }
            }

            LoadDirectoryData(deserializedData.Where(data => data != null).ToArray());
        }
    }

    /// <summary>
    /// Loads the set of conversations passed, this is used for on-the-fly loading
    /// </summary>
    public void LoadDirectoryData(System.Object[] toLoad)
    {
        for( int i = 0; i < toLoad.Length; ++i )
        {
            ConversationSaveData loadData = (ConversationSaveData)toLoad[i];
            if (!ConversationEditor.mConversations.Contains(loadData._data.Name))
            {
                ConversationEditor.mConversations.Add(loadData._data.Name, loadData);
            }
            else
            {
                Debug.LogError("A conversation with the name " + loadData._data.Name + " already exists.  This generally means the xml file name differs from the xml name data. See Morgan. ");
            }
        }

        // This must happen after the conversaiton editor's save data is initialized
        var iter = ConversationEditor.mConversations.GetEnumerator();
        while (iter.MoveNext())
        {
            ConversationSaveData currentSaveData = (ConversationSaveData)iter.Value;
            if(!ConversationEditor.m_singleton.mOpenableConversationNames.Contains(currentSaveData._data.Name))
            {
                ConversationEditor.m_singleton.mOpenableConversationNames.Add(currentSaveData._data.Name);
            }
        }
    }

    /// <summary>
    /// Creates a new folder (either permanently or as a temporary resource, depending on context)
    /// </summary>
    /// <param name="name"></param>
    public void AddDirectory(string name)
    {
        string relativePathFromLevels = SelectedDirectoryPath.Substring("TheConversations".Length);
        relativePathFromLevels = relativePathFromLevels + "/" + name;
        if (!Application.isEditor)
        {
            Directory.CreateDirectory(GetName() + relativePathFromLevels);
            return;
        }

        Directory.CreateDirectory(GetName() + relativePathFromLevels);
        Directory.CreateDirectory(k_conversationResourceDirectory + relativePathFromLevels);
#if UNITY_EDITOR
        AssetDatabase.Refresh();
#endif
    }

    /// <summary>
    /// Returns path with guaranteed forward slashes
    /// </summary>
    /// <returns></returns>
    private string GetScriptSavePath()
    {
        string savePath;
        if(Application.isEditor)
        {
            savePath = SelectedDirectoryPath.Replace("\\", "/");
            savePath = savePath.Remove(savePath.IndexOf("TheConversations"));
            savePath = savePath + EDITOR_SCRIPTS_PATH;
        }
        else
        {
            savePath = SaveSystem._FileLocation + STANDALONE_SCRIPTS_PATH;
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
        }
        return savePath;
    }

    #region Conversation Script Saving
    /// <summary>
    /// Goes through and saves the conversation data to a text file the user can read at the script save path
    /// </summary>
    /// <param name="saveName"></param>
    public void SaveConversationAsScript(string saveName)
    {
        List<int> seenDialogNodes = new List<int>();
        List<string> lines = new List<string>();
        List<string> lines2 = new List<string>();
        List<string> conversationPaths = new List<string>();

        //Start with the nodes since they typically go in the top of the file
        int startingNode = ConversationEditor.m_singleton.mLoadedConversationData._data.StartNode;
        int continueNode = ConversationEditor.m_singleton.mLoadedConversationData._data.ContinueNode;

        StreamWriter writer = new FileInfo(GetScriptSavePath() + "/" + saveName + "-script.txt").CreateText();

        writer.Write("     " + saveName + "\n\n");

        writer.WriteLine("      -- Dialog Lines -- \n");
        FindAllConversationNodes(startingNode, ref lines, ref seenDialogNodes);

        if (continueNode != startingNode)
        {
            seenDialogNodes.Clear();    // We don't want to miss any
            FindAllConversationNodes(continueNode, ref lines2, ref seenDialogNodes);

            foreach (string item in lines2)
            {
                if (!lines.Contains(item))
                {
                    lines.Add(item);
                }
            }
        }
        //Write the nodes first
        foreach (string thisNode in lines)
        {
            writer.WriteLine(thisNode);
        }

        writer.WriteLine("");
        writer.WriteLine("         -- Script -- \n");

        seenDialogNodes.Clear();

        foreach (string item in FindAllConversationPaths(startingNode, "", 1, seenDialogNodes))
        {
            conversationPaths.Add(item);
        }

        if (continueNode != startingNode)
        {
            foreach (string item in FindAllConversationPaths(continueNode, "", 1, seenDialogNodes))
            {
                conversationPaths.Add(item);
            }
        }
        //Then the paths
        int section = 1;
        foreach (string path in conversationPaths)
        {
            writer.Write("    Section " + section.ToString() + path + "\n\n");
            ++section;
        }

        writer.Close();
    }

    /// <summary>
    /// Creates a string that define all the paths of each conversation option
    /// </summary>
    /// <param name="id"></param>
    /// <param name="conversation"></param>
    /// <param name="lineNumber"></param>
    /// <param name="oldIDs"></param>
    /// <returns></returns>
    public List<string> FindAllConversationPaths(int id, string conversation, int lineNumber, List<int> oldIDs)
    {
        List<int> seenDialogNodes = new List<int>();
        foreach (int item in oldIDs)
        {
            seenDialogNodes.Add(item);
        }

        //This is the storage for all possible paths from whatever point you started in this current recursive chain
        List<string> paths = new List<string>();

        //Exit clause, -1 is end of a possible chain
        if (id == -1)
        {
            paths.Add(conversation);
            return paths;
        }

        //Checking for a cycle
        foreach (int item in seenDialogNodes)
        {
            if (id == item)
            {
                //We have a cycle, so only return the text so far and then return back
                paths.Add(conversation);
                return paths;
            }
        }



        //Else push the node to the seen list and add text onto our conversation path
        XMLDataNode currentnode = new XMLDataNode();

        foreach (XMLDataNode node in ConversationEditor.m_singleton.mLoadedConversationData._data.ConversationTree)
        {
            if (node.Id == id)
            {
                currentnode = node;
            }
        }

        switch (currentnode.NodeType)
        {
            case (ConversationNodeTypes.Dialogue):
                {
                    seenDialogNodes.Add(id);
                    conversation = conversation + System.Environment.NewLine;
                    conversation = conversation + lineNumber.ToString() + ".  ";

                    foreach (int child in currentnode.Children)
                    {
                                string newconvopath = conversation;
                                newconvopath += "Actor: " + currentnode.Dialogue + System.Environment.NewLine;
                        List<string> newPaths = (FindAllConversationPaths(child, newconvopath, lineNumber + 1, seenDialogNodes));

                        foreach (string item in newPaths)
                        {
                            paths.Add(item);
                        }
                    }
                    break;
                }
            case (ConversationNodeTypes.Choice):
                {
                    seenDialogNodes.Add(id);
                    conversation = conversation + System.Environment.NewLine;
                    conversation = conversation + lineNumber.ToString() + ".  ";
                    for (int i = 0; i < currentnode.Children.Count; ++i)
                    {
                        string newconvopath = conversation;
                        newconvopath += "Jamal: " + currentnode.Choices[i] + System.Environment.NewLine;

                        //Inline text replace if the choice doesn't follow a dialogue
                        if (i != 0)
                            {
                                string conversation1 = System.Text.RegularExpressions.Regex.Replace(conversation, " Actor: ", "*Actor: ");
                                newconvopath = conversation1 + "Jamal: " + currentnode.Choices[i] + System.Environment.NewLine;
                            }
                        List<string> newPaths = FindAllConversationPaths(currentnode.Children[i], newconvopath, lineNumber + 1, seenDialogNodes);

                        foreach (string item in newPaths)
                        {
                            paths.Add(item);
                        }
                    }
                    break;
                }
            case (ConversationNodeTypes.Status):
                {
                    seenDialogNodes.Add(id);

                    for (int i = 0; i < currentnode.Children.Count; ++i)
                    {

                        string newconvopath = conversation;
                        if (i != 0)
                        {
                            //Inline replace if the choice doesn't follow a dialogue
                            string conversation1 = System.Text.RegularExpressions.Regex.Replace(conversation, " Actor: ", "*Actor: ");
                            newconvopath = conversation1;
                        }


                        List<string> newPaths = FindAllConversationPaths(currentnode.Children[i], newconvopath, lineNumber, seenDialogNodes);

                        foreach (string item in newPaths)
                        {
                            paths.Add(item);
                        }
                    }

                    break;
                }
            case (ConversationNodeTypes.Bias):
                {
                    seenDialogNodes.Add(id);
                    foreach (int child in currentnode.Children)
                    {
                        List<string> newPaths = (FindAllConversationPaths(child, conversation + System.Environment.NewLine + "***BIAS: " + currentnode.BiasName + "***" + System.Environment.NewLine, lineNumber, seenDialogNodes));

                        foreach (string item in newPaths)
                        {
                            paths.Add(item);
                        }
                    }

                    break;
                }
            case (ConversationNodeTypes.CriticalBias):
                {
                    seenDialogNodes.Add(id);
                    for (int i = 0; i < currentnode.Children.Count; ++i)
                    {
                        string newconvopath = conversation;
                        if (i != 0)
                        {
                            //Inline replace if the choice doesn't follow a dialogue
                            string conversation1 = System.Text.RegularExpressions.Regex.Replace(conversation, " Actor: ", "*Actor: ");
                            newconvopath = conversation1;
                        }
                        List<string> newPaths = FindAllConversationPaths(currentnode.Children[i],

                                                                                                                  newconvopath,
                                                                                                                  lineNumber, seenDialogNodes);

                        foreach (string item in newPaths)
                        {
                            paths.Add(item);
                        }
                    }
                    break;
                }
            default:
                {
                    //This will likely never go to default, but just in case we are adding nodes
                    seenDialogNodes.Add(id);
                    foreach (int child in currentnode.Children)
                    {
                        List<string> newPaths = FindAllConversationPaths(child, conversation, lineNumber, seenDialogNodes);

                        foreach (string item in newPaths)
                        {
                            paths.Add(item);
                        }
                    }

                    break;
                }
        }

        return paths;
    }

    /// <summary>
    /// Finds all conversation nodes from the starting node onwards, not taking into account cyclicity or looping through variables or status' so we can catch all dialogs
    /// </summary>
    /// <param name="id"></param>
    /// <param name="lines"></param>
    /// <param name="oldIDs"></param>
    public void FindAllConversationNodes(int id, ref List<string> lines, ref List<int> oldIDs)
    {
        if (oldIDs.Contains(id) || id == -1)
        {
            return;
        }

        //Else push the node to the seen list and add text onto our conversation path
        XMLDataNode currentnode = new XMLDataNode();

        foreach (XMLDataNode node in ConversationEditor.m_singleton.mLoadedConversationData._data.ConversationTree)
        {
            if (node.Id == id)
            {
                currentnode = node;
                break;
            }
        }

        switch (currentnode.NodeType)
        {
            case (ConversationNodeTypes.Dialogue):
                {
                    oldIDs.Add(id);

                    foreach (int child in currentnode.Children)
                    {
                        string newtext = "Actor: " + currentnode.Dialogue;
                        lines.Add(newtext);
                        FindAllConversationNodes(child, ref lines, ref oldIDs);
                    }

                    break;
                }
            case (ConversationNodeTypes.Choice):
                {
                    oldIDs.Add(id);

                    foreach (int child in currentnode.Children)
                    {
                        FindAllConversationNodes(child, ref lines, ref oldIDs);
                    }
                    break;
                }
            default:
                {
                    oldIDs.Add(id);
                    foreach (int child in currentnode.Children)
                    {
                        FindAllConversationNodes(child, ref lines, ref oldIDs);
                    }
                    break;
                }
        }
    }
    #endregion


    /// <summary>
    /// Saves the conversation data to the path selected by user
    /// </summary>
    /// <param name="saveName"></param>
    public void SaveConversationData(string saveName)
    {
        if (ConversationEditor.m_singleton.mLoaded)
        {
            ConversationEditor.m_singleton.SaveNodes();
        }

        string pathToSave;
        if (!Application.isEditor)
        {
            if (ConversationEditor.m_singleton.mLoadedConversationData != null)
            {
                ConversationEditor.m_singleton.mLoadedConversationData._data.Name = saveName;
                pathToSave = SelectedDirectoryPath.Replace("\\", "/");
                if (pathToSave[0] == '/')
                {
                    pathToSave = pathToSave.Substring(1);
                }
                
                ConversationEditor.m_singleton.mLoadedConversationData._data.DirPath = pathToSave;
                SaveSystem.ForceSaveOfSystemObject(ConversationEditor.m_singleton, SelectedDirectoryPath + "/" + ConversationEditor.m_singleton.mLoadedConversationData._data.Name);
            }
        }
        else if (ConversationEditor.m_singleton.mLoadedConversationData != null)
        {
            ConversationEditor.m_singleton.mLoadedConversationData._data.Name = saveName;
            
            pathToSave = SelectedDirectoryPath.Replace("\\", "/");
            ConversationEditor.m_singleton.mLoadedConversationData._data.DirPath = pathToSave;
            SaveSystem.ForceSaveOfSystemObject(ConversationEditor.m_singleton, SelectedDirectoryPath + "/" + ConversationEditor.m_singleton.mLoadedConversationData._data.Name);
        }
        
        ConversationEditor.m_singleton.pDirty = false;
        ConversationEditor.m_singleton.RefreshConversations();
    }

    /// <summary>
    /// Loads the desired conversation
    /// </summary>
    /// <param name="name"></param>
    public void LoadXML(string name)
    {
        foreach (DirectoryHierarchy directory in ConversationHierarchy)
        {
            foreach (string filePath in directory.Files)
            {
                string relativePath = filePath.Substring(directory.DirPath.Length + 1);
                if (relativePath.Remove(relativePath.Length - 4, 4) == name)
                {
                    ConversationEditor.m_singleton.LoadSaveData(SaveSystem.DeserializeNonProjectObject(typeof(ConversationSaveData), directory.DirPath.Substring(SaveSystem._FileLocation.Length) + "/" + name));
                    break;
                }
            }
        }
    }

    public string GetName()
    {
        if(Application.isEditor)
        {
            return "Assets/Resources/TheConversations";
        }
        else
        {
            return SaveSystem._FileLocation + "/TheConversations/";
        }

    }
}
