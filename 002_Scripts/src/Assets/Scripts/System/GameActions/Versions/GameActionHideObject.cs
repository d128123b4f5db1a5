using UnityEngine;

public class GameActionHideObject : GameAction {

	public GameObject mObjectToHide;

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
		mObjectToHide.SetActive (false);

		hasFinished = true;
		hasExecuted = true;

		base.Execute ();
	}

}
