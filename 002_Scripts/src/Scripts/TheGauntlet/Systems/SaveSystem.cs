/*
 * Reads and writes objects as XML through XmlSerializer on behalf of registered game systems.
 * Saving serializes into memory, keeps the text in the shared static _data, then writes it to
 * Application.dataPath/Resources/<name>.xml. Loading fills _data either from a Resources asset or
 * from that file path, then DeserializeData parses it into the requested type. Because _data
 * carries text between these steps, each load or save must finish before another starts, and
 * _FileLocation is only set once Start has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

public class SaveSystem : MonoBehaviour {

	public static string _FileLocation;
	static string _data ;
	public static List<GameSystem> Systems = new List<GameSystem>();
	public static SaveSystem m_singleton = null;

	// Use this for initialization
	void Start () {
		_FileLocation = Application.dataPath + "/Resources";
		if(m_singleton == null)
		{
			m_singleton = this;
		}
	}
	
	// Update is called once per frame
	void Update () {}

	/// <summary>
	/// A missing resource gives null data, and the system's LoadSaveData is then not called.
	/// </summary>
	public static void ForceLoadOfSystem(GameSystem toLoad)
	{
		object data = DeserializeObject(toLoad.GetSaveDataType(), toLoad.GetName());
		if(data != null) toLoad.LoadSaveData(data);
	}

	/// <summary>
	/// Each TextAsset under the system's Resources folder is deserialized, and the whole array is
	/// handed to LoadDirectoryData at once.
	/// </summary>
	public static void ForceLoadOfDirectory(GameSystem toLoad, Type objectType)
	{
		toLoad.LoadDirectoryData(DeserializeDirectory(objectType, toLoad.GetName()));
	}

	public static void ForceLoadOfDirectoryFile(GameSystem toLoad, Type objectType, string filename)
	{
		object data = DeserializeObject(objectType, (toLoad.GetName() + "/" + filename));
		if(data != null) toLoad.LoadSaveData(data);
	}

    /// <summary>
    /// Reads the file from disk under _FileLocation instead of from Resources, using GetAltName as
    /// the folder; StreamReader throws if the file does not exist.
    /// </summary>
    public static void ForceLoadOfAltDirectoryFile(GameSystem toLoad, Type objectType, string filename)
    {
        toLoad.LoadSaveData(DeserializeNonProjectObject(objectType, (toLoad.GetAltName() + "/" + filename)));
    }

    public static void ForceSaveOfSystemObject(GameSystem toSave, string outFileName)
	{
		SerializeObject(toSave.GetSaveData(), toSave.GetSaveDataType(), outFileName);
	}

	public static void RegisterSystem(GameSystem toRegister)
	{
		Systems.Add(toRegister);
	}

	public static void UnregisterSystem(GameSystem toUnregister)
	{
		Systems.Remove(toUnregister);
	}

	#region XML
	
	public static void SerializeObject(object pObject, Type objectType, string name)
	{
		MemoryStream xmlStream = new MemoryStream();		
		XmlSerializer xs = new XmlSerializer(objectType);
		XmlTextWriter xmlTextWriter = new XmlTextWriter(xmlStream, Encoding.UTF8 );		
		// Output is indented by four spaces per level.
		xmlTextWriter.Formatting = Formatting.Indented;
		xmlTextWriter.Indentation = 4;

		xs.Serialize(xmlTextWriter, pObject);  
		// The stream bytes are turned back into a string so that CreateXML can write them from
		// _data.
		_data = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
		CreateXML(name);
	}

	private static object[] DeserializeDirectory(Type objectType, string name)
	{
		UnityEngine.Object[] objs = Resources.LoadAll(name, typeof( TextAsset ));
		if(objs == null) return null;

		object[] toReturn = new object[objs.Length];

		for(int i = 0; i < objs.Length; ++i)
		{
			TextAsset file = (TextAsset)objs[i];
			toReturn[i] = DeserializeData(objectType, file.text);
		}
		return toReturn;
	}

	private static object DeserializeObject(Type objectType, string name)
	{
		LoadXML(name, true);
		return DeserializeData(objectType, _data );
	}

	public static object DeserializeObject(Type objectType, TextAsset file)
	{
		LoadXML(file);
		return DeserializeData(objectType, _data );
	}

    public static object DeserializeNonProjectObject(Type objectType, string name)
    {
        LoadXML(name, false);
        return DeserializeData(objectType, _data);
    }

    public static object DeserializeData(Type objectType, string data)
    {
        if (data == null) return null;
        XmlSerializer xs = new XmlSerializer(objectType);
        // Re-encodes the string as UTF-8 bytes for the reader. DTDs are ignored and no resolver is
        // set, so no external entities are loaded during parsing.
        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(data));
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Ignore;
        settings.XmlResolver = null;
        XmlReader reader = XmlReader.Create(memoryStream, settings);
        return xs.Deserialize(reader);
    }

	#endregion

	#region FILE
	private static void CreateXML(string name)
	{
		FileInfo file = new FileInfo(_FileLocation + "/" + name + ".xml");
		// Any existing file is removed before a new one is created; FileInfo.Delete does nothing
		// when the file is absent. Example: name "Items/sword" is written to
		// .../Resources/Items/sword.xml.
		file.Delete();
		StreamWriter writer = new FileInfo(_FileLocation + "/" + name + ".xml").CreateText();
		writer.Write(_data);
		writer.Close();
		Debug.Log("File written. " + name + ".xml - location is " + _FileLocation + "/" + name + ".xml");
	}

    private static void LoadXML(string name, bool projectResource)
    {
        if (projectResource)
        {
            // Resources.Load takes the path relative to a Resources folder, without the extension;
            // a missing asset leaves _data null.
            TextAsset asset = (TextAsset)Resources.Load(name);
            _data = asset != null ? asset.text : null;
        }
        else
        {
            StreamReader r = new StreamReader(_FileLocation + "/" + name + ".xml");
            string fileData = r.ReadToEnd();
            r.Close();
            _data = fileData;
        }
    }

	private static void LoadXML(TextAsset file)
	{
		_data = file != null ? file.text : null;
	}

	#endregion

	private static string UTF8ByteArrayToString(byte[] characters)
	{
		
		UTF8Encoding encoding = new UTF8Encoding();
		string constructedString = encoding.GetString(characters);		
		return (constructedString);
	}
	
	private static byte[] StringToUTF8ByteArray(string pXmlString)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] byteArray = encoding.GetBytes(pXmlString);
		return byteArray;
	}
}
