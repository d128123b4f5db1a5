using System;
using UnityEngine;

public class GameActionDisplayInfoBubble : GameAction {

    public Transform focus;
    public GameObject infoBubblePrefab;
    public string textToDisplay = "";    
    public float textDisplayDuration;

    private float m_creationTime;
    private GameObject m_infoBubbleGameObject;	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if (m_creationTime == 0.0f) {
			return;
		}

		m_infoBubbleGameObject.transform.position = new Vector3(
			focus.transform.position.x, 
			focus.transform.position.y + 5.0f, 
			focus.transform.position.z
		);
		
		// Destroy info bubble when text display limit expires.
		if ((Time.time - m_creationTime) > this.textDisplayDuration) {
			GameObject.Destroy(m_infoBubbleGameObject);

			m_creationTime = 0.0f;

			hasFinished = true;
		}		
	}

	public override void Execute() {
				
		// Load prefab.
		m_infoBubbleGameObject = Instantiate(infoBubblePrefab) as GameObject;

		m_infoBubbleGameObject.transform.position = new Vector3(
			focus.transform.position.x, 
			focus.transform.position.y + 5.0f, 
			focus.transform.position.z
		);

		m_infoBubbleGameObject.transform.localEulerAngles = Camera.main.transform.rotation.eulerAngles + new Vector3(0f, -180f, 0f);
		
		// Set text.
		m_infoBubbleGameObject.GetComponentInChildren<TextMesh> ().text = Wordwrap(textToDisplay, 30);
		// Record current time.
		m_creationTime = Time.time;

		// Reset has finished flag.
		hasFinished = false;
		hasExecuted = true;

		base.Execute ();
	}

	private string Wordwrap(string txt, int maxChars)
    {
        string line = ""; // This is where the split line goes
        string wrappedText = ""; // this is where the text goes after it's been wrapped

        while (txt.Length > maxChars) // split the text up into sections and then move the "cursor" back so the complete word is in it
        {
            line = txt.Substring(0, maxChars);
            string newLine = GetCompleteWordSubstring(line);
            wrappedText += newLine + System.Environment.NewLine;
            txt = txt.Substring(newLine.Length);
        }

        return wrappedText + txt;
    }

    private string GetCompleteWordSubstring(string txt)
    {

        for (int i = txt.Length - 1; i > 0; --i)
        {
            if (txt[i] == ' ')
            {
                return txt.Substring(0, i);
            }
        }

        return txt;
    }

	public override void Stop() {
		if (m_infoBubbleGameObject) {
			GameObject.Destroy (m_infoBubbleGameObject);			
		}
			m_creationTime = 0.0f;
		base.Stop ();
	}

}
