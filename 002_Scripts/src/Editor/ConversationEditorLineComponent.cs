using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConversationEditorLineComponent : MonoBehaviour
{
    public int lineNumber { get; set; }

    // Use this for initialization
    void Start()
    {
            
    }

    // Update is called once per frame
    void Update()
    {

    }
}
