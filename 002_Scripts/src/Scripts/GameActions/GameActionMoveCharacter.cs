/*
 * Moves a Character along the NavMesh to the position of the GameObject this action sits on. The
 * character is either the player or one from a SpawnCharacter. Execute picks the character, swaps
 * in movementSpeed, stops custom and idle-action animations and sets m_moveRequested. Update then
 * advances the move frame by frame: it waits out conversations, a disabled agent and the switch
 * into the Walk animation, then watches the remaining distance. The agent's original speed is
 * saved in m_previousMovementSpeed and restored when the move finishes, when the character turns
 * out to be following another, or on Stop.
 */
using UnityEngine;
using UnityEngine.AI;

/** GameAction to move a Character somewhere in the scene.  */
public class GameActionMoveCharacter : GameAction
{
    public SpawnCharacter characterSpawner;
    public float movementSpeed = 3.5f;
    public bool enableInputAfterMove = true;
    public bool targetIsPlayer = false;

    private NavMeshAgent m_navMeshAgent;
    private Animator m_animator;
    private Character m_characterToMove;
    private float m_previousMovementSpeed;
    /// <summary>
    /// Holds MouseController.PlayerInputStatus() as read in Execute; only when it is false does
    /// this action disable input itself and later re-enable it.
    /// </summary>
    private bool m_inputPreviouslyDisabled = false;
    /// <summary>
    /// Set by Execute once a character is found; Update does nothing until it is true, and Reset
    /// clears it.
    /// </summary>
    private bool m_moveRequested = false;
    /// <summary>
    /// Latches once the agent has a computed path while walking, so the path check runs only once
    /// per move.
    /// </summary>
    private bool m_moveInProgress = false;

    // Use this for initialization
    void Start() 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
        if(hasExecuted && !hasFinished && m_moveRequested)
        {
            if (m_characterToMove.m_inConversation)
            {
                return;
            }

            if (!m_navMeshAgent.isActiveAndEnabled)
            {
                return;
            }

            // A character that follows another is not moved here; the action finishes at once with
            // its speed restored, without touching player input.
            if(m_characterToMove.followingCharacter)
            {
                m_navMeshAgent.speed = m_previousMovementSpeed;
                hasFinished = true;
                return;
            }

            //character was instructed to move while idle so show walk animation and then continue
            if(m_characterToMove.IsPlayingIdleAnimation())
            {
                m_characterToMove.StopTurning();
                m_characterToMove.SetCharacterState(CharacterState.Walking);

                // Starting from idle, the walk state is set and the agent is aimed at this
                // GameObject, then later frames wait for the Walk animation.
                m_navMeshAgent.SetDestination(gameObject.transform.position);

                m_navMeshAgent.isStopped = false;

                return;
            }
     
            // Waits until layer 0 of the animator is in the "Walk" state before looking at the
            // path.
            if(!AnimationManager.IsCurrentAnimationState(m_animator, "Walk", 0))
            {
                return;
            }

            if(!m_moveInProgress)
            {
                if(m_navMeshAgent.hasPath && !m_navMeshAgent.pathPending)
                {
                    m_moveInProgress = true;
                }
                else
                {
                    return;
                }
            }

            //if character is being told to move elsewhere before finsihing current action or 
            if (m_navMeshAgent.destination.x != gameObject.transform.position.x || m_navMeshAgent.destination.z != gameObject.transform.position.z)
            {
                // Only x and z are compared, so a destination differing only in height is left
                // alone; any other destination is pointed back at this GameObject.
                m_navMeshAgent.SetDestination(gameObject.transform.position);
            }

            //recheck remaining distance required to complete move
            if (m_navMeshAgent != null && m_navMeshAgent.remainingDistance < 0.2)
            {
                // Finishes within 0.2 units of the target: 0.15 remaining finishes the move, 0.25
                // keeps waiting.
                hasFinished = true;
                m_navMeshAgent.speed = m_previousMovementSpeed;

                // Input is restored only if this action disabled it and enableInputAfterMove
                // allows it.
                if (targetIsPlayer && !m_inputPreviouslyDisabled && enableInputAfterMove)
                {
                    MouseController.EnablePlayerInput();
                }
            }
        }
    }

    public override void Execute()
    {
        Reset();

        if (targetIsPlayer)
        {
            m_characterToMove = Quest.playerCharacter.gameObject.GetComponent<Character>();
            m_inputPreviouslyDisabled = MouseController.PlayerInputStatus();

            if(!m_inputPreviouslyDisabled)
            {
                MouseController.DisablePlayerInput();
            }
        }
        else
        {
            m_characterToMove = characterSpawner.getCharacter();
        }

        if (m_characterToMove == null)
        {
            // Without a character the action logs, gives back any input it took and returns with
            // hasExecuted still unset.
            Debug.LogError("GameActionMoveCharacter -- " + gameObject.name + " --  Unable to get character info from 'characterPrefab'");
            if (targetIsPlayer && !m_inputPreviouslyDisabled)
            {
                MouseController.EnablePlayerInput();
            }
            return;
        }

        if (m_characterToMove != null)
        {
            m_navMeshAgent = m_characterToMove.GetComponent<NavMeshAgent>();            
            m_animator = m_characterToMove.GetComponent<Animator>();
            m_previousMovementSpeed = m_navMeshAgent.speed;
            m_navMeshAgent.speed = movementSpeed;
            m_moveRequested = true;

            if (m_characterToMove.IsPlayingCustomAnimation())
            {
                m_characterToMove.StopCustomAnimation();
            }

            if(m_characterToMove.IsPlayingIdleActionAnimation())
            {
                m_characterToMove.StopIdleActionAnimation();
            }

            //cancel current path and movement if requested
            if (m_characterToMove.IsPlayingWalkingAnimation())
            {
                // A character already walking is redirected to this GameObject right away.
                m_navMeshAgent.SetDestination(gameObject.transform.position);
            }
        }

        hasExecuted = true;        
		base.Execute ();
    }

    public override void Stop()
    {
        // Halts navigation and idles the character, then restores the speed saved by Execute.
        m_characterToMove.StopNavigation();
        m_characterToMove.SetCharacterState(CharacterState.Idle);
        m_navMeshAgent.speed = m_previousMovementSpeed;
        base.Stop();
    }

    public override void Reset()
    {
        // Clearing both flags makes Update ignore this action until the next Execute requests a
        // move.
        m_moveInProgress = false;
        m_moveRequested = false;
        base.Reset();
    }
}
