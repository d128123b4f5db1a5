using UnityEngine;

public class SpawnCharacter : GameAction {

	private Character m_gameCharacter;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public override void Execute()
	{
		

	}

	public Character getCharacter()
	{
		return m_gameCharacter;
	}

	public void setCharacter(Character character)
	{
		m_gameCharacter = character;
	}
}
