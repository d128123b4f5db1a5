using UnityEngine;

public class clickableActionObject : MonoBehaviour{
	public GameAction someAction;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnMouseDown() 
	{
		Debug.Log("clicked On an action");
		someAction.Execute();
	}
}
