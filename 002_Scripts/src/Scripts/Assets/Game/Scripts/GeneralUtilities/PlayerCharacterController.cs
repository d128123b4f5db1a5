/*
 * Drives the player's NavMeshAgent and turns trigger contact with a preselected character or item
 * into an interaction. Other code records the target through SetSelectedCharacter or
 * SetSelectedObject and moves the player with HandlePlayerMovement. When the player's trigger then
 * touches a collider whose parent is that target, OnTriggerEnter (also run on every OnTriggerStay)
 * routes the contact to the matching handler. Each handler acts only if the touched object is the
 * selected one, then clears the selection so the interaction happens once.
 */
using UnityEngine;
using UnityEngine.AI;

public class PlayerCharacterController : MonoBehaviour
{
    private Character m_selectedCharacter;
    private GameObject m_selectedObject;

    private NavMeshAgent m_agent;
    private Character m_character;

    /// <summary>
    /// Set to the first instance that wakes; later instances leave it unchanged.
    /// </summary>
    public static PlayerCharacterController singleton;



    // Use this for initialization
    public void Start()
    {
    }

    public void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
        }


    }

    // Update is called once per frame
    public void Update()
    {
        // Looked up each frame until found, so an agent added later by AddNavMeshAgent is picked
        // up. Without an agent, Update does nothing.
        if (m_agent == null)
        {
            m_agent = transform.GetComponent<NavMeshAgent>();
            if (m_agent == null)
            {
                return;
            }
        }


        if (m_character == null)
        {
            m_character = gameObject.GetComponent<Character>();
        }
        switch (m_character.GetCharacterState())
        {
            case CharacterState.Idle:
            case CharacterState.Walking:
                break;
            default:
                //if the player is neither idle nor walking and has no path, stop navigation
                if (m_agent.hasPath == false)
                {
                    m_character.StopNavigation();
                }
                break;
        }
    }

    public void HandlePlayerMovement(RaycastHit hit)
    {

        // The state is set on Quest.playerCharacter's Character, while the destination goes to
        // this object's cached agent. That agent stays null until Update has found it.
        Quest.playerCharacter.gameObject.GetComponent<Character>().SetCharacterState(CharacterState.Walking);

        if (m_agent != null)
        {
            m_agent.SetDestination(hit.point);
            m_agent.isStopped = false;
        }
    }

    public void HandlePlayerCharacterInteraction(Character characterInteractedWith)
    {
        // Touching a character that is not the selected one does nothing.
        if (characterInteractedWith == m_selectedCharacter)
        {
            Conversation conversation = m_selectedCharacter.transform.GetComponent<Conversation>();
            if (conversation)
            {
                ConversationSystem.BeginConversationSequence(m_selectedCharacter, conversation);

            }

            // Clearing the selection stops OnTriggerStay from starting the conversation again each
            // step.
            m_selectedCharacter = null;
        }
    }

    public void HandleItemInteraction(GameObject itemInteractedWith)
    {
        if (m_selectedObject != itemInteractedWith)
        {
            return;
        }

        Quest.playerCharacter.StopNavigation();
        Quest.playerCharacter.SetCharacterState(CharacterState.Idle);
        if (itemInteractedWith.GetComponent<InteractableItem>() != null)
        {
            // Pins the destination to the current position and stops the agent, so the player
            // stays put during the interaction.
            m_agent.destination = Quest.playerCharacter.transform.position;
            m_agent.isStopped = true;
            itemInteractedWith.GetComponentInChildren<InteractableItem>().HandleInteractableItemPurpose();

        }

        BossInteractableItem boss = itemInteractedWith.GetComponent<BossInteractableItem>();
        if (boss)
        {
            m_agent.destination = Quest.playerCharacter.transform.position;
            boss.HandleInteractableItemPurpose();
        }

        m_selectedObject = null;
    }


    public void AddNavMeshAgent()
    {
        NavMeshAgent mesh = Quest.playerCharacter.gameObject.GetComponent<NavMeshAgent>();
        if (mesh == null)
        {
            mesh = m_agent = Quest.playerCharacter.gameObject.AddComponent<NavMeshAgent>();
        }

        // Very large values make turning and speeding up effectively instant. m_agent is assigned
        // only when the agent is created here.
        mesh.angularSpeed = 1000000;
        mesh.acceleration = 1000000;
    }

    void OnTriggerEnter(Collider colliderHit)
    {
        // Targets are found through the parent of the touched collider's object, and a collider
        // without a parent is ignored. A Character on the parent takes priority over an
        // InteractableItem.
        if (colliderHit.gameObject.transform.parent == null)
        {
            return;
        }

        GameObject parentObject = colliderHit.gameObject.transform.parent.gameObject;
        Character character = parentObject.GetComponent<Character>();
        if (character != null)
        {
            HandlePlayerCharacterInteraction(character);
            return;
        }
        if (parentObject.GetComponent<InteractableItem>() != null)
        {
            HandleItemInteraction(parentObject);
            return;
        }
    }
    void OnTriggerStay(Collider colliderHit)
    {
        OnTriggerEnter(colliderHit);
    }
    void OnTriggerExit(Collider colliderHit)
    {
    }

    #region Update During Play Mode
    public void SetSelectedObject(GameObject selectedObject)
    {
        m_selectedObject = selectedObject;
    }

    public void SetSelectedCharacter(Character selectedCharacter)
    {
        m_selectedCharacter = selectedCharacter;
    }
    #endregion
}
