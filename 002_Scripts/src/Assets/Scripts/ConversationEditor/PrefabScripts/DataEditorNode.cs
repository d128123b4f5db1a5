using System.Collections.Generic;
using UnityEngine;
using RData;

public class DataEditorNode : ConversationEditorNode
{
    public string  Question { get; set; }
    public string Speaker { get; set; }
    public string Key { get; set; }

    public override void Initialize(GameObject nodeObject) {
        base.Initialize(nodeObject); //Run code from base class
        type = ConversationNodeTypes.Data; //Create data class of this type

        Question = "Enter Question Here"; //set question to default
        Speaker = "NOT JAMAL"; //set Speaker to NOT JAMAL
        Key = "EnterKeyName";

        nodeObject.transform.Find("Question").gameObject.GetComponent<TextMesh>().text = Question; //set its question on the prefab
        nodeObject.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = Speaker; //displays the speaker
        nodeObject.transform.Find("Title").gameObject.GetComponent<TextMesh>().text = Key; //displays the key
        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = "Data";
        UpdateScale();
    }

    public override void Initialize(XMLDataNode node, GameObject nodeObject) {
        type = ConversationNodeTypes.Data; //Create data class of this type
        Question = node.Dialogue; //get question from passed in node
        Speaker = node.Speaker; //get speaker from passed in node
        Key = node.Key;

        nodeObject.transform.Find("Question").gameObject.GetComponent<TextMesh>().text = Question; //set its question on the prefab
        nodeObject.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = Speaker; //displays the speaker
        nodeObject.transform.Find("Title").gameObject.GetComponent<TextMesh>().text = Key; //displays the key

        base.Initialize(node, nodeObject);

        Vector3 scale = new Vector3(1.0f + (Question.Length / 20.0f), 1.0f, 1.0f);
        transform.Find("PlaneParent").transform.localScale = scale;

        UpdateScale();
    }

    public void UpdateScale() {
        List<int> lengths = new List<int>();

        lengths.Add(Key.Length); //Add key
        lengths.Add(Speaker.Length); //Add speaker
        lengths.Add(Question.Length); //Add question

        base.UpdateScale(lengths); //update the scale of the box
    }

    public override void SaveNodeData(ref XMLDataNode node) {
        node.Dialogue = transform.Find("Question").gameObject.GetComponent<TextMesh>().text;
        node.Speaker = transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text;
        node.Key = transform.Find("Title").gameObject.GetComponent<TextMesh>().text;
        Question = node.Dialogue;
        Speaker = node.Speaker;
        Key = node.Key;

        base.SaveNodeData(ref node); //Run code from base class
    }
}
