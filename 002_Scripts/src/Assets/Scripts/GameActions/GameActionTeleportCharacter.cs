/*
 * Moves the player, or a spawner's character, to this object's position and rotation. Execute
 * disables the NavMeshAgent so the transform can be set directly. Without a fade, it moves the
 * character at once, and Update marks the action finished on the next frame. With a fade, Update
 * polls the overlay's CurrentFadeState: it moves the character and re-enables the agent while the
 * screen is FadedOut, and finishes when it is FadedIn. This action never starts the fade itself.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class GameActionTeleportCharacter : GameAction
{
    public Boolean m_IsPlayer = false;
    public bool m_fadeScreenDuringTeleport = false;
    public SpawnCharacter m_CharacterSpawner;

    NavMeshAgent m_NavMeshAgent;
    Character m_CharacterToTeleport;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The polling runs only between Execute and completion.
        if (hasExecuted == true && hasFinished == false)
        {
            if (m_fadeScreenDuringTeleport)
            {
                //WEN WE NEED TO SPAWN/MOVE 
                if (InGameFadeOverlayUIController.CurrentFadeState == InGameFadeOverlayUIController.FadeStates.FadedOut)
                {
                    //Move Character's position
                    m_CharacterToTeleport.transform.position = transform.position;
                    m_CharacterToTeleport.transform.rotation = transform.rotation;

                    // While the state remains FadedOut, the move and the enable repeat every
                    // frame.
                    m_NavMeshAgent.enabled = true;
                }
                else if (InGameFadeOverlayUIController.CurrentFadeState == InGameFadeOverlayUIController.FadeStates.FadedIn)
                {
                    hasFinished = true;
                }

            }
            else
            {
                hasFinished = true;
            }
        }
    }

    override public void Execute()
    {
        // Cleared first so that Update waits for this run.
        hasFinished = false;

        //Determine what character we will be moving
        if (m_IsPlayer)
        {
            m_CharacterToTeleport = Quest.playerCharacter;
        }
        else
        {
            m_CharacterToTeleport = m_CharacterSpawner.getCharacter();
        }

        //Get the character to move's nav mesh agent
        if (m_CharacterToTeleport == null)
        {
            Debug.Log("No character set for: " + name);
            // These early returns leave hasExecuted unset and skip base.Execute.
            return;
        }

        m_NavMeshAgent = m_CharacterToTeleport.GetComponent<NavMeshAgent>();
        if (m_NavMeshAgent == null)
        {
            Debug.Log("The selected character has no NavMeshAgentAtached - Stopping execution of GameActionTeleportCharacter");
            return;
        }

        // The agent stays disabled until the character has been placed.
        m_NavMeshAgent.enabled = false;

        if (!m_fadeScreenDuringTeleport)
        {
            //Move Character's position
            m_CharacterToTeleport.transform.position = transform.position;
            m_CharacterToTeleport.transform.rotation = transform.rotation;

            m_NavMeshAgent.enabled = true;
        }

        // hasFinished remains false even without a fade; Update completes it on the next frame.
        hasExecuted = true;

        base.Execute();
    }
}
