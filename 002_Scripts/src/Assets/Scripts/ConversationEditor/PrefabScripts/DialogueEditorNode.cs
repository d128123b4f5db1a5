using System.Collections.Generic;
using UnityEngine;
using RData;

public class DialogueEditorNode : ConversationEditorNode
{
    public string  Dialogue { get; set; }
    public string Speaker { get; set; }

    public override void Initialize(GameObject nodeObject) {
        base.Initialize(nodeObject); //Run code from base class
        type = ConversationNodeTypes.Dialogue; //Create dialgoue class of this type

        Dialogue = "Enter Text Here"; //set dialogue to default
        Speaker = ConversationEditor.convoType == ConversationType.Cutscene ? "JAMAL" : (ConversationEditor.convoType == ConversationType.Dialogue) ? "NOT JAMAL" : "";

        nodeObject.transform.Find("Dialogue").gameObject.GetComponent<TextMesh>().text = Dialogue; //set its dialogue on the prefab
        nodeObject.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = Speaker; //displays the speaker
        nodeObject.transform.Find("NodeType").gameObject.GetComponent<TextMesh>().text = "Dialogue";
        UpdateScale();
    }

    public override void Initialize(XMLDataNode node, GameObject nodeObject) {
        type = ConversationNodeTypes.Dialogue; //Create dialgoue class of this type
        Dialogue = node.Dialogue; //get dialogue from passed in node
        Speaker = node.Speaker; //get speaker from passed in node

        nodeObject.transform.Find("Dialogue").gameObject.GetComponent<TextMesh>().text = Dialogue; //set its dialogue on the prefab
        nodeObject.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = Speaker; //displays the speaker

        base.Initialize(node, nodeObject);

        Vector3 scale = new Vector3(1.0f + (Dialogue.Length / 20.0f), 1.0f, 1.0f);
        transform.Find("PlaneParent").transform.localScale = scale;

        UpdateScale();
    }

    public void UpdateScale() {
        List<int> lengths = new List<int>();

        lengths.Add(Speaker.Length); //Add speaker
        lengths.Add(Dialogue.Length); //Add dialogue

        base.UpdateScale(lengths); //update the scale of the box
    }

    public override void SaveNodeData(ref XMLDataNode node) {
        node.Dialogue = transform.Find("Dialogue").gameObject.GetComponent<TextMesh>().text;
        node.Speaker = transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text;
        Dialogue = node.Dialogue;
        Speaker = node.Speaker;
        base.SaveNodeData(ref node); //Run code from base class
    }
}
