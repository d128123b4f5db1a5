/*
 * Runs the sequence around a conversation with a character. BeginConversationSequence stops the
 * player and the partner and starts any intro actions. Update then drives a state machine from
 * Intro to Conversation and, once BeginConvoSequenceOutro is called, through Outro back to None,
 * where EndConversationSequence releases everything. On the first Update, saved conversation
 * records are loaded into the static mConversations table, keyed by conversation name, and
 * AttachConversation uses that table to give each new Conversation component its data. The static
 * methods act on m_singleton, so an instance must have run Start before any of them is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine;

public class ConversationSystem : GameSystem
{
    /// <summary>
    /// Maps a conversation name to its ConversationSaveData. It is recreated empty in Start and
    /// filled by LoadSaveData.
    /// </summary>
    public static System.Collections.Hashtable mConversations;

    public static ConversationSystem m_singleton;
    public AudioClip mStartConversation;
    /// <summary>
    /// False until the first Update has asked the save system to load the conversation directory.
    /// </summary>
    private bool m_loaded = false;
    /// <summary>
    /// True while a sequence runs. It makes a second BeginConversationSequence a no-op until
    /// ShutDownConversationSequence or Reset clears it.
    /// </summary>
    private bool m_havingConvo = false;

    /// <summary>
    /// None means no sequence is running. Every other value selects a handler in m_stateProcesser.
    /// </summary>
    private enum ConversationSequenceState
    {
        None = -1,
        Intro,
        Conversation,
        Outro
    }

    private ConversationSequenceState m_sequenceState = ConversationSequenceState.None;

    private Character m_sequencePartner;
    private Conversation m_sequenceConversation;
    private GameActionChainActions m_sequenceIntro;
    private GameActionChainActions m_sequenceOutro;

    /// <summary>
    /// Handlers are keyed by the state's int value. None has no entry, which is why
    /// ProcessConversationSequence returns before the lookup for that state.
    /// </summary>
    Dictionary<int, System.Action> m_stateProcesser = new Dictionary<int, System.Action>();

    void Start()
    {
        // Only the first instance becomes the singleton, but mConversations is static, so the
        // Start of any instance replaces it with an empty table.
        if (m_singleton == null)
        {
            m_singleton = this;
        }

        m_loaded = false;
        mConversations = new Hashtable();

        m_stateProcesser.Add((int)ConversationSequenceState.Intro, ProcessIntro);
        m_stateProcesser.Add((int)ConversationSequenceState.Conversation, ProcessConvo);
        m_stateProcesser.Add((int)ConversationSequenceState.Outro, ProcessOutro);
    }

    void Update()
    {
        // Loading waits for the first frame so that mConversations, created in Start, already
        // exists to receive the records.
        if (m_loaded == false)
        {
            SaveSystem.ForceLoadOfDirectory(this, typeof(ConversationSaveData));
            m_loaded = true;
        }

        ProcessConversationSequence();
    }

    /// <summary>
    /// Needs m_singleton to be set. A call made while a sequence is running is logged and ignored,
    /// leaving the current partner and conversation in place.
    /// </summary>
    public static void BeginConversationSequence(Character conversationPartner, Conversation convoToPlay)
    {
        if (m_singleton.m_havingConvo == true)
        {
            Debug.Log("Tried to start a second convo!!!!");
            return;
        }
        m_singleton.m_havingConvo = true;

        // This is a counter; ShutDownConversationSequence decrements it once, so each sequence
        // begun here must be shut down exactly once to keep it balanced.
        MouseController.DisableMouse++;

        m_singleton.m_sequencePartner = conversationPartner;
        m_singleton.m_sequenceConversation = convoToPlay;
        // Either chain may be null. A null intro is skipped in ProcessIntro and a null outro in
        // ProcessOutro.
        m_singleton.m_sequenceIntro = convoToPlay.GetConversationIntroActions();
        m_singleton.m_sequenceOutro = convoToPlay.GetConversationOutroActions();

        Character playerCharacter = Quest.playerCharacter;
        playerCharacter.EnableIdleActions(false);
        // Both characters must carry a NavMeshAgent. Stopping both keeps them in place while they
        // talk.
        playerCharacter.GetComponent<NavMeshAgent>().isStopped = true;
        conversationPartner.GetComponent<NavMeshAgent>().isStopped = true;

        //Check if theres any intro stuff to do, if there is do it and wait else just start the conversation
        if (m_singleton.m_sequenceIntro != null)
        {
            //1. Set Character to Idle
            playerCharacter.SetCharacterState(CharacterState.Idle);

            // The chain is reset and then executed here; ProcessIntro polls IsFinished on it each
            // frame before the conversation starts.
            m_singleton.m_sequenceIntro.Reset();
            m_singleton.m_sequenceIntro.Execute();
        }
        //adding code so if we didnt have an intro it still does the camera zoom in
        else
        {
            // This uses Unity's object-to-bool test, so the zoom is skipped when no camera
            // controller exists or it has been destroyed.
            if (PlayerCameraController.s_singleton)
            {
                //This allows us to zoom in the camera if theres no intro on this specific convo
                PlayerCameraController.s_singleton.ZoomInCamera();
            }
        }

        //Turn towards the convo partner
        if (conversationPartner.m_doesNotMoveWhenTalkedTo == false)
        {
            conversationPartner.LookAtPlayer();
        }

        // Root motion is switched off on the partner's Animator, if it has one, so talking
        // animations do not move it.
        Animator npcAnim = conversationPartner.GetComponent<Animator>();
        if (npcAnim != null)
        {
            npcAnim.applyRootMotion = false;
        }

        // Only without an intro does the player look at the partner; with an intro, the player's
        // orientation is left to the intro actions.
        if (m_singleton.m_sequenceIntro == null)  // Hacky, but we can't do this for intros because it overrides the required animation.
        {
            //Look at but not turn towards character (Look At Player was messing up characters who had a specific start rotation)
            playerCharacter.LookAtObject(conversationPartner.gameObject);
            
        }
        // Setting Intro hands control to ProcessIntro on the next Update, which starts the
        // conversation at once when there is no intro.
        m_singleton.m_sequenceState = ConversationSequenceState.Intro;
    }

    /// <summary>
    /// The busy flag and mouse counter are released first, and then the partner is released and the
    /// overridden actions are restored. The camera zooms out here only when there is no outro
    /// chain.
    /// </summary>
    public static void EndConversationSequence()
    {
        ShutDownConversationSequence();
        m_singleton.m_sequenceConversation.ReleaseCharacterFromConversation(m_singleton.m_sequencePartner);
        m_singleton.m_sequenceConversation.RestoreOverridenConversationActions();

        if ((m_singleton.m_sequenceOutro == null) && PlayerCameraController.s_singleton)
        {
            //This allows us to zoom out the camera if theres no outro on this specific convo
            PlayerCameraController.s_singleton.ZoomOutCamera();
        }
    }

    /// <summary>
    /// Each call clears the busy flag, restores the music volume and decrements the mouse counter
    /// once.
    /// </summary>
    public static void ShutDownConversationSequence()
    {
        m_singleton.m_havingConvo = false;
        InGameConversationUIController.Instance.RestoreMusicVolume();
        MouseController.DisableMouse--;
    }

    /// <summary>
    /// Dispatches to the handler for the current state. The Conversation state maps to an empty
    /// handler, so the sequence idles there until BeginConvoSequenceOutro switches it to Outro.
    /// </summary>
    public void ProcessConversationSequence()
    {
        if(m_sequenceState == ConversationSequenceState.None)
        {
            return;
        }

        m_stateProcesser[(int)m_sequenceState]();
    }

    /// <summary>
    /// A null conversation makes the other overload use the partner's own Conversation component.
    /// </summary>
    public static void StartConversation(Character conversationPartner)
    {
        StartConversation(conversationPartner, null);
    }

    public static void StartConversation(Character conversationPartner, Conversation convoToPlay)
    {
        //Force the deselect of the character so NPC raycasts don't hit background colliders during the conversation
        Quest.playerCharacter.gameObject.GetComponent<PlayerCharacterController>().SetSelectedCharacter(null);

        // When the partner has no Conversation component the error is logged, but the UI is still
        // initialized with null.
        if (convoToPlay == null)
        {
            convoToPlay = conversationPartner.transform.GetComponent<Conversation>();
            if(convoToPlay == null)
            {
                Debug.LogError("Unable to find conversation to play on character " + conversationPartner.name);
            }
        }
        //1. Initialize Conversation
        InGameConversationUIController.Instance.Initialize(conversationPartner, convoToPlay);
        //2. Set Character to Idle
        Quest.playerCharacter.SetCharacterState(CharacterState.Idle);
    }

    /// <summary>
    /// Adds a Conversation component to parent and loads the saved data stored under the resource's
    /// conversation name. If the name is unknown, the known names are logged and the component is
    /// returned without data.
    /// </summary>
    public static Conversation AttachConversation(GameObject parent, ConversationResource conversationResource)
    {
        Conversation attachedConversation = parent.AddComponent<Conversation>();
        attachedConversation.SetConversationResource(conversationResource);
        string conversationName = conversationResource.GetConversationName();
        if (mConversations.ContainsKey(conversationName))
        {
            attachedConversation.LoadSaveData(mConversations[conversationName]);
        }
        else
        {
            // An empty table means no records were loaded at all. In that case the component has
            // already been added to parent, but null is returned.
            if (mConversations.Keys.Count == 0)
            {
                Debug.LogError("No Conversations have been loaded, unable to add conversation " + conversationName + ".  Are you running the game from Main Game?");
                return null;
            }
            
            Debug.LogWarning("Unable to find conversation " + conversationName + " in current set of loaded conversations:");
            foreach (string conversation in mConversations.Keys)
            {
                Debug.LogWarning(conversation);
            }
            // Needs a Character component on parent to build the error message.
            string npcname = parent.GetComponent<Character>().mDisplayName;
            Debug.LogError("Is this conversation correctly named/placed on the npc spawn action for "
                +npcname+"?");
        }
        return attachedConversation;
    }

    /// <summary>
    /// Polled every frame while in Intro. The state moves to Conversation before StartConversation,
    /// so the next frame reaches the empty ProcessConvo instead of starting the conversation again.
    /// </summary>
    public void ProcessIntro()
    {
        if (m_sequenceIntro != null)
        {
            if (m_sequenceIntro.IsFinished() == true)
            {
                m_sequenceState = ConversationSequenceState.Conversation;
                StartConversation(m_sequencePartner, m_sequenceConversation);
            }
        }
        else
        {
            // Skip intro.
            m_sequenceState = ConversationSequenceState.Conversation;
            StartConversation(m_sequencePartner, m_sequenceConversation);
        }

        return;
    }

    /// <summary>
    /// Nothing runs per frame while the conversation UI is active; leaving this state depends on
    /// BeginConvoSequenceOutro.
    /// </summary>
    public void ProcessConvo() { }

    /// <summary>
    /// Waits for the outro chain to finish, or ends on the first frame in Outro when there is none.
    /// Returning to None stops further dispatch from Update.
    /// </summary>
    public void ProcessOutro()
    {
        if(m_sequenceOutro != null)
        {
            if (m_sequenceOutro.IsFinished() == true)
            {
                m_sequenceState = ConversationSequenceState.None;
                EndConversationSequence();
            }
        }
        else
        {
            // Skip outro.
            EndConversationSequence();
            m_sequenceState = ConversationSequenceState.None;
        }

        return;
    }

    /// <summary>
    /// Switches to Outro and starts the outro chain; ProcessOutro then polls it and ends the
    /// sequence.
    /// </summary>
    public static void BeginConvoSequenceOutro()
    {
        m_singleton.m_sequenceState = ConversationSequenceState.Outro;

        if(m_singleton.m_sequenceOutro != null)
        {
            m_singleton.m_sequenceOutro.Execute();
        }
    }

    /// <summary>
    /// The save data is taken from a freshly constructed Conversation rather than from any
    /// conversation in play.
    /// </summary>
    public override System.Object GetSaveData()
    {
        return new Conversation().GetSaveData();
    }

    /// <summary>
    /// Each record passes through LoadSaveData into mConversations.
    /// </summary>
    public override void LoadDirectoryData(System.Object[] toLoad)
    {
        for(int i = 0; i < toLoad.Length; ++i)
        {
            LoadSaveData(toLoad[i]);
        }
    }

    /// <summary>
    /// Hashtable.Add throws on a duplicate key, so a second record with an already-loaded name
    /// raises an exception.
    /// </summary>
    public override void LoadSaveData(System.Object toLoad)
    {
        ConversationSaveData data = (ConversationSaveData)toLoad;
        mConversations.Add(data._data.Name, data);
    }

    public override System.Type GetSaveDataType()
    {
        return typeof(ConversationSaveData);
    }

    public override string GetName()
    {
        return "TheConversations";
    }

    /// <summary>
    /// Returns false when no instance has set the singleton yet.
    /// </summary>
    public static bool IsHavingConvo()
    {
        if(m_singleton == null)
        {
            return false;
        }

        return m_singleton.m_havingConvo;
    }

    public static Character GetConvoPartner()
    {
        if (m_singleton != null)
        {
            return m_singleton.m_sequencePartner;
        }
        return null;
    }

    /// <summary>
    /// Only the busy flag is cleared; the sequence state, partner and mouse counter keep their
    /// values.
    /// </summary>
    public static void Reset()
    {
        m_singleton.m_havingConvo = false;
    }
}
