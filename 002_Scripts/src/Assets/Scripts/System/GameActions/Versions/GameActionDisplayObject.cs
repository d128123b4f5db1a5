using UnityEngine;

public class GameActionDisplayObject : GameAction {

	public GameObject mObjectToDisplay;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public override void Execute()
	{
		mObjectToDisplay.SetActive (true);	

		hasFinished = true;
		hasExecuted = true;

		base.Execute ();
	}

}
