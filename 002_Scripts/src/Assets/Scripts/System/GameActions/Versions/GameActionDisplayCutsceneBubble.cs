using UnityEngine;

/// <summary>
/// Shows wrapped text above a character found by display name, and finishes after
/// textDisplayDuration seconds. It finishes at once, showing nothing, if no speaker is found.
/// </summary>
public class GameActionDisplayCutsceneBubble : GameAction {

    public GameObject cutsceneBubblePrefab;
    public float textDisplayDuration;

    private string m_characterDisplayName = "";
    private string m_textToDisplay;
    private Character m_characterToSpeak;
    private GameActionScriptedEvent m_scriptedEvent;
    private float m_creationTime;
    private GameObject m_cutsceneBubbleGameObject;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// A creation time of zero means no bubble is showing. Execute sets it, while
		// CleanUpCutsceneBubble and Stop reset it.
		if (m_creationTime == 0.0f) {
			return;
		}

		m_cutsceneBubbleGameObject.transform.position = new Vector3(m_characterToSpeak.transform.position.x,
			m_characterToSpeak.transform.position.y + 3.0f,
			m_characterToSpeak.transform.position.z);
		// Keep cutscene bubble facing camera.
		m_cutsceneBubbleGameObject.transform.LookAt (m_cutsceneBubbleGameObject.transform.position + Camera.main.transform.rotation
		* (-Vector3.forward), Camera.main.transform.rotation * Vector3.up);
		
		// Destroy cutscene bubble when text display limit expires.
		if ((Time.time - m_creationTime) > this.textDisplayDuration) {
			CleanUpCutsceneBubble ();

			hasFinished = true;
		}		
	}

	public override void Execute() {

        if (m_scriptedEvent != null)
        {
            // This runs before GetCharacterToSpeak, which reads m_characterDisplayName.
            m_scriptedEvent.ProcessConversationForCutsceneBubble(GetComponent<GameActionDisplayCutsceneBubble>());
        }

        // Get character speaking
        if (GetCharacterToSpeak() == null)
        {
            // Without a speaker the action counts as executed and finished, so it never waits in
            // Update.
            hasFinished = true;
            hasExecuted = true;
            return;
        }
		
		// Load prefab.
		m_cutsceneBubbleGameObject = Instantiate(cutsceneBubblePrefab) as GameObject;

		// Set text.
		m_cutsceneBubbleGameObject.GetComponentInChildren<TextMesh> ().text = Wordwrap (m_textToDisplay, m_cutsceneBubbleGameObject.transform.Find ("BubbleMiddle").GetComponent<MeshRenderer>().bounds.extents.x);

		// Record current time.
		m_creationTime = Time.time;

		// Ensure quest indicator isn't shown.
		m_characterToSpeak.DisplayQuestObjectiveIndicator(false);
		
		// Reset has finished flag.
		hasFinished = false;
		hasExecuted = true;

        base.Execute();
	}

    public void CleanUpCutsceneBubble()
    {
		GameObject.Destroy(m_cutsceneBubbleGameObject);

        // Restore quest indicator.
        if (m_characterToSpeak != null)
        {
            m_characterToSpeak.DisplayQuestObjectiveIndicator(true);
        }
				
		m_creationTime = 0.0f;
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

		if (m_cutsceneBubbleGameObject) {
			GameObject.Destroy (m_cutsceneBubbleGameObject);			
			// m_characterToSpeak is set whenever a bubble exists, because the bubble is only
			// created after the lookup succeeds.
			m_characterToSpeak.DisplayQuestObjectiveIndicator(true);
		}
		m_creationTime = 0.0f;
		base.Stop ();
	}

	/// <summary>
	/// Each line grows until its measured width reaches maxWidth * 90, where maxWidth is
	/// BubbleMiddle's half-width. For example, extents.x of 2.0 allows 180 units per line.
	/// </summary>
	private string Wordwrap(string txt, float maxWidth) {
		TextMesh textMesh = m_cutsceneBubbleGameObject.GetComponentInChildren<TextMesh> ();
		GUIStyle TXTStyle = new GUIStyle ();
		TXTStyle.font = textMesh.font;
		string line = ""; // This is where the split line goes
		string wrappedText = ""; // this is where the text goes after it's been wrapped

		int wrapCounter = 0;
		int index = 0;
		while (index < txt.Length) // split the text up into sections and then move the "cursor" back so the complete word is in it
		{
			line += txt [index];
			index = index + 1;
			while (TXTStyle.CalcSize (new GUIContent (line)).x < maxWidth * 90) {
				if (index < txt.Length) {
					line += txt [index];
					index = index + 1;
				} else {
					break;
				}
			}
			// Backs up to the previous space so no word is split. It returns "" if the backing
			// reaches the start, which happens when one word is wider than a line.
			while (txt[index-1] != " "[0] && index + 1 < txt.Length) {
				if (line.Length == 0 || index <= 2) {
					Debug.LogError ("Something went wrong with Cutscene Bubble word wrap, do you have a really long string");
					return ""; // Just kick out if the string wasn't found
				}

				index--;
				line = line.Substring (0, line.Length - 1); // move one character back
			}

			wrapCounter++;
			wrappedText += line;
			if (index + 1 < txt.Length) {
				wrappedText += "\n";
				if (wrapCounter == 3) // 3 line limit
				{
					// On the third break, the trailing "\n" and the three characters before it are
					// replaced with "...". The output is therefore at most three lines.
					wrappedText = wrappedText.Substring (0, wrappedText.Length - 4);
					wrappedText += "...";
					Debug.LogError ("The chat bubble being displayed has too much text, please decrease the length of the message");
					break;
				}
			}
			line = "";
		}
		return wrappedText;

	}

	/// <summary>
	/// Gets the character to speak.
	/// </summary>
	/// <returns>The character to speak.</returns>
	public Character GetCharacterToSpeak() {
		// Get character speaking
		if (m_characterDisplayName == "") {
			Debug.LogError (this.gameObject.name + ": Unable to set the character that is speaking.");
			return null;
		} else if (m_characterDisplayName == Quest.playerCharacter.mDisplayName) {
			m_characterToSpeak = Quest.playerCharacter;
		} else {
			m_characterToSpeak = CharacterManager.GetCharacter (m_characterDisplayName);
		}

		if (m_characterToSpeak == null) {
			Debug.LogError ("GameActionDisplayCutsceneBubble - Execute: Unable to find character " + m_characterDisplayName);
			return null;
		}

		return m_characterToSpeak;
	}

	/// <summary>
	/// Sets the cutscene bubble information.
	/// </summary>
	/// <param name="characterName">Character name.</param>
	/// <param name="text">The text that will be shown above the character.</param>
	public void SetCutsceneBubbleInformation(string characterName, string text) {
		m_characterDisplayName = characterName;
		m_textToDisplay = text;
	}

	/// <summary>
	/// Sets the cutscene bubble's text information based on GameActionScriptedEvent's logic.
	/// </summary>
	/// <param name="scriptedEvent">Scripted event.</param>
	public void SetSetupCutsceneBubbleScriptedEvent(GameActionScriptedEvent scriptedEvent) {
		m_scriptedEvent = scriptedEvent;
	}
}
