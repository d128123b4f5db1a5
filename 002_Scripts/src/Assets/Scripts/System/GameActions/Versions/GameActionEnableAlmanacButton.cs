using UnityEngine;

public class GameActionQuestPrefab : MonoBehaviour 
{
	
}

public class GameActionEnableAlmanacButton : GameAction 
{
	public bool m_enable;
	public bool m_slide = true;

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
		base.Execute ();	
		InGameHUDUIController.Instance.ToggleMenusVisible(m_enable, false);

		hasExecuted = true;
		hasFinished = true;
	}
}
