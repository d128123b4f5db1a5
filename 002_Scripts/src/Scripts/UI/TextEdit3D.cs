using UnityEngine;

public class TextEdit3D : MonoBehaviour {

	bool inEditMode = false;
	private TextMesh textComponent;
	// Use this for initialization
	void Start () {
		textComponent = GetComponent<TextMesh>();
		// Red marks the idle state and blue marks edit mode.
		GetComponent<Renderer>().material.color = Color.red;
		fitCollider();
	}

	public void SetText(string text)
	{
		textComponent.text = text;
	}
	
	//Called when a user types into the game
	void OnGUI()
	{
		//If in edit gui edit mode
		if (inEditMode)
		{
			//IN GAME CLICKED TO TYPE
			if(Event.current.type == EventType.KeyDown)
			{

				// Non-character keys such as arrows arrive with '\0', so they append nothing.
				if(Event.current.character != '\0')
					textComponent.text += Event.current.character.ToString();  

				//Check for a backspace and remove a character if found
				if(Event.current.keyCode == KeyCode.Backspace && textComponent.text.Length > 0)
					textComponent.text = textComponent.text.Remove(textComponent.text.Length - 1, 1);
			}

			//out of edit mode if clicked out
			if(Input.GetMouseButtonDown(0))
			{
				inEditMode = false;
				GetComponent<Renderer>().material.color = Color.red;
			}
		}

		//RAYCAST SHIT
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {

				if (hit.transform == transform)
				{
					inEditMode = true;
					GetComponent<Renderer> ().material.color = Color.blue;
				}
				else
				{
					inEditMode = false;
					GetComponent<Renderer> ().material.color = Color.red;
				}
			}
		}
	}

	void fitCollider() 
	{ 
	}
}
