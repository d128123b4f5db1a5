/*
 * Spawns an NPC from characterPrefab at this object's transform and sets it up: interaction
 * trigger, quest marker, conversation with intro and outro chains, and animation layer. Execute
 * spawns the NPC and keeps its Character. Update then waits until the character reports it has
 * loaded and applies stateOnLoad. For the Custom state it also starts a looping animation from the
 * chosen set. Only then is the action marked finished.
 */
using UnityEngine;

public class GameActionSpawnNPC : SpawnCharacter
{
    public GameObject characterPrefab;
    public GameObject interactionTriggerPrefab;

    public GameActionChainActions m_introGameActions;
    public GameActionChainActions m_outroGameActions;
    public CharacterState stateOnLoad;
    public ActionAnimation animToPlayOnLoad;
    public SitActionAnimation m_sitAnimationToPlay;
    public NickSitActionAnimation m_nickSitActionToPlay;

    public AnimationSet m_animationSet;

    public ConversationResource m_conversationResource;
    public bool isImportantForQuest;
    public bool doesNotMoveWhenTalkedTo = false;
    public bool m_disableConversationAnimations = false;
    public bool m_isGeneric = false;

    /// <summary>
    /// Stays null until Execute spawns a character.
    /// </summary>
    Character m_npc = null;

    /// <summary>
    /// Set once the load-time state has been applied, so Update does that work only once per spawn.
    /// </summary>
    private bool m_animationSetUp = false;

    // Use this for initialization
    void Start()
    {
        if (m_conversationResource == null)
            Debug.LogError("GameActionSpawnNPC::Start - " + this.name + " does not have a Conversation Resource, no conversation will play for this character.");
    }

    void Update()
    {
        //check the animation layer needs setting up
        if (m_npc != null && !m_animationSetUp)
        {
            // mLoaded is checked every frame; nothing is applied until the character reports it
            // has loaded.
            if (m_npc.mLoaded && !hasFinished)
            {
                // A character already in the LookingAt state is left as it is, and the action just
                // completes.
                if (m_npc.GetCharacterState() == CharacterState.LookingAt)
                {
                    m_animationSetUp = true;
                    hasFinished = true;
                    return;
                }

                m_npc.SetCharacterState(stateOnLoad);

                if (stateOnLoad == CharacterState.Custom)
                {
                    // An unlisted animation set falls through to the Default case.
                    float animationWeighting = -1;

                    switch (m_animationSet)
                    {
                        default:
                        case AnimationSet.Default:
                            animationWeighting = AnimationManager.GetAnimationBlendTreeWeight(animToPlayOnLoad);
                            break;

                        case AnimationSet.Sit:
                            animationWeighting = AnimationManager.GetAnimationBlendTreeWeight(m_sitAnimationToPlay);
                            break;

                        case AnimationSet.NickSit:
                            animationWeighting = AnimationManager.GetAnimationBlendTreeWeight(m_nickSitActionToPlay);
                            break;
                    }

                    // The same blend tree weight is used both as the default animation and as the
                    // loop played immediately.
                    m_npc.SetDefaultAnimation(animationWeighting);
                    m_npc.PlayImmediateCustomAnimationLoop(animationWeighting);
                }

                m_animationSetUp = true;
                hasFinished = true;
            }
        }

    }

    /// <summary>
    /// Returns null before a spawn, or when Execute found an existing NPC with the same name.
    /// </summary>
    public GameObject GetNPC()
    {
        if (m_npc != null)
            return m_npc.gameObject;
        else
            return null;
    }

    override public void Execute()
    {
        Character prefabCharacter = characterPrefab.GetComponent<Character>();
        // An existing NPC is found by matching its display name to a scene object name. If one
        // exists, nothing is spawned and the action completes at once.
        GameObject existingNPC = GameObject.Find(prefabCharacter.mDisplayName);
        if (existingNPC)
        {
            hasExecuted = true;
            hasFinished = true;
            return;
        }

        GameObject newNPC = CharacterManager.SpawnCharacter(characterPrefab, this.transform.position, transform.rotation);
        m_npc = newNPC.GetComponent<Character>();
        m_npc.m_doesNotMoveWhenTalkedTo = doesNotMoveWhenTalkedTo;
        m_npc.m_disableConversationAnimations = m_disableConversationAnimations;
        m_npc.isGeneric = m_isGeneric;

        GameManager.SetLayerRecursively(newNPC, newNPC.layer);

        if (m_npc == null)
        {
            Debug.LogError("Error: GameActionSpawnNPC.Execute could not find a character");
        }
        else
        {
            setCharacter(m_npc);
        }

        //add interactionTrigger asset to NPC
        if (interactionTriggerPrefab)
        {
            GameObject triggerInstance = (GameObject)Instantiate(interactionTriggerPrefab, this.transform.position, transform.rotation);
            triggerInstance.layer = LayerMask.NameToLayer("Ignore Raycast");
            triggerInstance.transform.parent = newNPC.transform;
            triggerInstance.name = "Interaction Region";
			
			//WE HAVE TO OVERRIDE THE PREFAB SETTING BECASUE OTHERWISE THE NPCS SCALE WILL AFFECT THE TRIGGER REGION.
            triggerInstance.transform.localScale = new Vector3(1,1,1);
			
            // Only an NPC that received a trigger is marked interactable. Without the prefab, a
            // warning is logged and the flag keeps whatever value the character already had.
            m_npc.isInteractable = true;
        }
        else
        {
            Debug.LogWarning("interactionTriggerPrefab not defined on " + m_npc.mDisplayName);
        }

        // The quest flag is always copied, but the marker object is created only for
        // quest-important NPCs and handed to the character.
        m_npc.questObjectiveFlagged = isImportantForQuest;
        //add GUI component to NPC if it is important to the current quest
        if (isImportantForQuest == true)
        {
            GameObject indicator = (GameObject)Instantiate(QuestManager.m_singleton.m_importantQuestObjectNotification, this.transform.position, transform.rotation);
            indicator.layer = LayerMask.NameToLayer("Ignore Raycast");
            indicator.name = "Important Quest Object Marker";

            m_npc.SetImportantQuestObject(indicator);
        }

        if (m_conversationResource != null)
        {
            // The intro and outro chains are attached to the conversation here;
            // GameActionStartConversation can later replace them with its own overrides.
            Conversation conversation = ConversationSystem.AttachConversation(newNPC, m_conversationResource);

            conversation.SetConversationActions(m_introGameActions, m_outroGameActions);
        }

        AnimationManager.SetAnimationLayer(m_npc, m_animationSet);

        // For LookingAt the action finishes inside Execute; for any other state, Update finishes
        // it after loading.
        if (stateOnLoad == CharacterState.LookingAt)
        {
            hasFinished = true;
            m_animationSetUp = true;
        }
        else
            m_animationSetUp = false;

        hasExecuted = true;
        base.Execute();
    }
}
