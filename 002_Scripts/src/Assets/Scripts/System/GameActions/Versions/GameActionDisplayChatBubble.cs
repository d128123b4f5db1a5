using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a bubble parented to the speaking character and keeps it above them for
/// textDisplayDuration seconds. If that character already has a child named "ChatBubble", the
/// display waits until that bubble is gone.
/// </summary>
public class GameActionDisplayChatBubble : GameAction {

	public SpawnCharacter characterSpawner;
	public bool m_usePlayerCharacter;
    public GameObject chatBubblePrefab;
    public string textToDisplay = "";
    public float textDisplayDuration;

    private float m_creationTime;
    private GameObject m_chatBubbleGameObject;
	private Character m_characterToSpeak;
	private bool m_waitingOnPreviousChatBubble;
	private bool m_chatDisplayed;

	private const int MAX_CHARS_PER_LINE = 40;

    void LateUpdate () {
		
		// Nothing is done before Execute has succeeded or after the bubble has expired.
		if (hasFinished || !hasExecuted) {
			return;
		}

		// This executes the first time the CharacterSpawner found the character.
		if (hasExecuted && !m_chatDisplayed) {

			// m_waitingOnPreviousChatBubble == false if another chat bubble is not active for the same character
			if (!m_waitingOnPreviousChatBubble) {
				DisplayChatBubble ();
			}
			// There's an existing chat bubble for the requested character. If found a chat bubble, wait until
			// no chat bubbles currently exist for the requested character, and then spawn character chat bubble.		
			else {			

				// No chat bubble for this the requested character can be found so we can spawn it.
				if (m_characterToSpeak.transform.Find("ChatBubble") == null)
					m_waitingOnPreviousChatBubble = false;
				// Wait until the old speech bubble has been destroyed.
				else
					return;
			}			
		}

		// Handle keeping chat bubble above the character.		
		if (m_chatDisplayed && m_characterToSpeak != null) {

			// This keeps the bubble 3 units above the character on every frame.
			m_chatBubbleGameObject.transform.position = new Vector3(m_characterToSpeak.transform.position.x,
				m_characterToSpeak.transform.position.y + 3.0f,
				m_characterToSpeak.transform.position.z);

			// Keep chat bubble facing camera.
			m_chatBubbleGameObject.transform.LookAt (m_chatBubbleGameObject.transform.position+Camera.main.transform.rotation
				* (-Vector3.forward), Camera.main.transform.rotation * Vector3.up);
		
			// Take into account cut scene time for text display.
			if (ConversationSystem.IsHavingConvo ()) {
				// Pushing the creation time forward by each frame spent in a conversation pauses
				// the countdown. Time hidden during a conversation therefore does not use up
				// textDisplayDuration.
				m_creationTime += Time.deltaTime;
				m_chatBubbleGameObject.SetActive (false);
			}
			// Restore the chat bubble being visible if it was invisibile while in conversation.
			else {
				m_chatBubbleGameObject.SetActive (true);
			}
				
			// Destroy chat bubble when text display limit expires.
			if ((Time.time - m_creationTime) > this.textDisplayDuration) {

				GameObject.Destroy (m_chatBubbleGameObject);

				// Reset quest indicator for character if necessary.
				if (m_characterToSpeak.QuestIndicatorIsEnabled()) {
					m_characterToSpeak.DisplayQuestObjectiveIndicator (true);
				}

				// A zero creation time together with hasFinished marks the bubble as done.
				m_creationTime = 0.0f;
				hasFinished = true;
			}
		}
	}

	public override void Execute() {

		// While the bubble from this action still exists, a repeated Execute does nothing.
		if (m_chatBubbleGameObject != null) {
			return;
		}
		
		// Get character speaking
		if (m_usePlayerCharacter) {
			m_characterToSpeak = Quest.playerCharacter;
		}
		else if (characterSpawner != null) {
			
			m_characterToSpeak = characterSpawner.getCharacter ();
			if (m_characterToSpeak == null) {
				Debug.LogError ("Unable to find character from spawner " + characterSpawner.name + " for GameActionDisplayChatBubble object -- " + name + ".");
				return;
			}
		}
		else {
			Debug.LogError ("characterSpawner is not defined or can not be found");
			return;
		}

		// Check whether the character already has a chat bubble.
		if (m_characterToSpeak.transform.Find ("ChatBubble")) {
			m_waitingOnPreviousChatBubble = true;
		} else {
			m_waitingOnPreviousChatBubble = false;
		}

		// Reset has finished flag.
		hasFinished = false;
		m_chatDisplayed = false;
		hasExecuted = true;

		base.Execute ();
	}

	private void DisplayChatBubble() {

		// Load prefab.
		m_chatBubbleGameObject = Instantiate (chatBubblePrefab) as GameObject;
		// Other chat bubble actions look for this exact name to tell that the character is already
		// speaking.
		m_chatBubbleGameObject.name = "ChatBubble";
		m_chatBubbleGameObject.transform.parent = m_characterToSpeak.transform;

		// Set text
		m_chatBubbleGameObject.transform.GetChild (3).GetComponentInChildren<Text>().text = textToDisplay;

		// Record current time.
		m_creationTime = Time.time;
		m_chatDisplayed = true;

		// Temporarily stop displaying the quest indicator (!) when showing the chat bubble.
		m_characterToSpeak.TemporarilyStopDisplayQuestObjectiveIndicator ();
	}

	private string Wordwrap(string txt, float maxWidth) {
		GUIStyle TXTStyle = new GUIStyle ();
		TXTStyle.font = m_chatBubbleGameObject.GetComponentInChildren<TextMesh> ().font;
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
			while (txt[index-1] != " "[0] && index + 1 < txt.Length) {
				if (line.Length == 0 || index <= 2) {
					Debug.LogError ("Something went wrong with Chat Bubble word wrap, do you have a really long string");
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
	/// Returns the text before the last space. Index 0 is never checked, so a string whose only
	/// space is the first character is returned whole.
	/// </summary>
	private string GetCompleteWordSubstring(string txt) {

		for (int i = txt.Length - 1; i > 0; --i) {
			if (txt[i] == ' ') {
				return txt.Substring(0, i);
			}
		}

		return txt;
	}
	public override void Stop() {
		if (m_chatBubbleGameObject) {
			GameObject.Destroy (m_chatBubbleGameObject);			
		}
			m_creationTime = 0.0f;
		base.Stop ();
	}

}
