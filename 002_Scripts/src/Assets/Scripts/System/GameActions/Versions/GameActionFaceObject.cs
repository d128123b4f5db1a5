using UnityEngine;

public class GameActionFaceObject : GameActionContinuous 
{
	public bool playerIsActor;
	public GameActionSpawnNPC characterToTurnSpawnGameAction;
	public bool facePlayer;
	public GameObject objectToLookAtGameObject;

	private GameObject m_characterToTurnGameObject;
	private GameObject m_turnTargetGameObject;
	private UnityEngine.AI.NavMeshAgent m_navMeshAgent = null;

    const float TURNINGTHRESHOLD = 5.0f;


    void Start () 
	{
		// Check if all the required parameters are set.
        if (objectToLookAtGameObject == null && !this.facePlayer)
        {
            Debug.LogError("GameActionLookAt - " + this.gameObject.name + ": ObjectToLookAtGameObject is null and cannot be found.");
            return;
        }
	}
	
	void Update () 
	{
	
	}

    private float turnStrength = 5;

    public override void Execute() 
	{

        // Determine which character is turning.
        if (this.playerIsActor)
        {
            m_characterToTurnGameObject = Quest.playerCharacter.gameObject;
        }
		// The character to turn will be a NPC.
		else 
		{
			Character turningNPC = this.characterToTurnSpawnGameAction.getCharacter();

			if (turningNPC == null)
            {
                Debug.LogError("GameActionLookAt - " + this.gameObject.name + ": Unable to find character instance from " + this.characterToTurnSpawnGameAction.name.ToUpper() + " in current scene.");
                return;
            }
			
			turningNPC.StopTurning();
			
			m_characterToTurnGameObject = turningNPC.gameObject;
		}       		
		
		// Get the navmesh agent of the character to turn.
		m_navMeshAgent = m_characterToTurnGameObject.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent> ();
		if (m_navMeshAgent == null) 
		{
			if (this.playerIsActor)
			{
				Debug.LogError("GameActionLookAt - " + this.gameObject.name + ": Unable to find navMeshAgent on the player character in the current scene.");
				return;
			}
			else
			{
				Debug.LogError("GameActionLookAt - " + this.gameObject.name + ": Unable to find navMeshAgent on the character named " + m_characterToTurnGameObject.name.ToUpper() + " in current scene.");
				return;
			}
		}
		
		if (this.facePlayer) 
			m_turnTargetGameObject = Quest.playerCharacter.gameObject;
		else
			m_turnTargetGameObject = GameAction.GetObjectInstance (this.objectToLookAtGameObject);

		// Determine rotation to turn character toward.
		Quaternion targetRotation = Quaternion.LookRotation(m_turnTargetGameObject.transform.position - m_characterToTurnGameObject.transform.position);
		
		// From quest sim. Computers vary in speed, just because one
		// computer is twice as fast doesn't mean we want things done twice as quickly
		// as we want them to actually be faster.
		float percentDoneTurning = Mathf.Min(this.turnStrength * Time.deltaTime, 1f); 
		
		m_characterToTurnGameObject.transform.rotation = Quaternion.Lerp(m_characterToTurnGameObject.transform.rotation, targetRotation, percentDoneTurning); 

		// Re-enable the NavMeshAgent rotation settings so that the non-player character will face the direction the player is moving.		
		m_navMeshAgent.updateRotation = true;
		       
		hasExecuted = true;
		
		base.Execute();
	}
}
