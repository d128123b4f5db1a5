/*
 * Runs the conversation panel for one character and conversation at a time. Initialize sets the
 * character, the conversation and its starting node, then opens the panel. OnGUI redraws the
 * current node on every GUI pass: it shows boss item pickers, opens the bias incident panel for
 * critical bias nodes, lists choices or shows dialog, and skips action nodes. Buttons, item picks,
 * voice-over auto-advance and the bias panel's callback move m_currentIndex through the tree. A
 * node index of -1 or a missing conversation makes OnGUI call Close, which restores the music,
 * goes to game over if the conversation failed, and broadcasts the conversation's end.
 */
using System.Collections.Generic;
using BriveNex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InGameConversationUIController : UIController
{
    [SerializeField]
    Image _portrait;
    [SerializeField]
    TextMeshProUGUI _dialog;
    [SerializeField]
    GameObject _chatBubbleSwoosh;
    [SerializeField]
    TextMeshProUGUI[] _choicesText;
    [SerializeField]
    Button[] _choiceButtons;
    [SerializeField]
    Button _nextButton;
    [SerializeField]
    GameObject _chatWindow;
    [SerializeField]
    GameObject _itemWindow;
    [SerializeField]
    Transform _itemParent;
    [SerializeField]
    TextMeshProUGUI _itemDialog;
    [SerializeField]
    Button _giveItemButton;

    /// <summary>
    /// This is set in Init, so Instance stays null until the controller has been initialised.
    /// </summary>
    static InGameConversationUIController _singleton = null;

    public static InGameConversationUIController Instance {
        get { return _singleton; }
    }

    Character _character;
    Conversation _conversation;

    /// <summary>
    /// Index into the conversation tree; a value of -1 closes the panel on the next OnGUI pass.
    /// </summary>
    int m_currentIndex;

    /// <summary>
    /// The node whose voice-over was last started. Initialize resets it to -1 so the first node
    /// always starts playback.
    /// </summary>
    int m_lastPlayedVoiceOverNode;
    bool m_voLinePlayed;
    float m_voStartTime;

    /// <summary>
    /// Time of the last voice-over auto-advance, or -1 once the click buffer has passed.
    /// </summary>
    float m_autoAdvanceTime;

    /// <summary>
    /// A voiced line stays up for at least 2 seconds before auto-advancing. For 1.5 seconds after
    /// an auto-advance, the next button is ignored.
    /// </summary>
    const float m_minimumNodePlayTime = 2.0f;
    const float m_autoAdvanceClickBufferTime = 1.5f;

    /// <summary>
    /// The item picked in the boss item window. The next OnGUI pass consumes m_selectedItem and
    /// then clears it.
    /// </summary>
    int m_selectedItemID;
    Item m_selectedItem;
    ItemElement[] _itemElements;

    public override void Init(UIManager manager, UICanvas canvas)
    {
        base.Init(manager, canvas);
        _singleton = this;
        
        foreach (Button button in _choiceButtons)
        {
            button.gameObject.SetActive(false);
        }

        // Inactive elements are included so the whole pool is found; each one stays hidden until a
        // boss item node fills it.
        _itemElements = _itemParent.GetComponentsInChildren<ItemElement>(true);

        for (int i = 0; i < _itemElements.Length; i++)
        {
            var item = _itemElements[i];
            item.Initialize(i, OnItemSelected);
            item.gameObject.SetActive(false);
        }
    }

    protected override void UpdateView(bool wasActive, bool isActive)
    {
        base.UpdateView(wasActive, isActive);

        // This uses the same mouse-disable counter as the bias panel, so both can be open at once.
        // HUD menus are blocked while the conversation runs.
        if(isActive && !wasActive)
        {
            MouseController.DisableMouse += 1;
            _uiCanvas.GetController<InGameHUDUIController>().ToggleMenusInteractable(false);
        }
        else if(!isActive && wasActive)
        {
            MouseController.DisableMouse -= 1;
            _uiCanvas.GetController<InGameHUDUIController>().ToggleMenusInteractable(true);
        }
    }

    private void Awake ()
    {
        _nextButton.onClick.AddListener(OnNextButtonClicked);
    }

    /// <summary>
    /// Unity's immediate-mode GUI can call this several times per frame, so each step must tolerate
    /// repeating. One-time setup is guarded by active-state checks.
    /// </summary>
    void OnGUI()
    {
        if (!IsActive)
            return;
        if (m_currentIndex == -1)
        {
            Close();
            return;
        }
        if (_conversation == null)
        {
            Close();
            return;
        }
        // Every pass keeps the character in conversation and stops its navmesh agent, turning
        // walking into idle.
        _character.m_inConversation = true;

        if (_character.transform.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>())
        {
            _character.transform.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = true;
            if (_character.GetCharacterState() == CharacterState.Walking)
            {
                _character.SetCharacterState(CharacterState.Idle);
            }
        }

        // Marking the node visited here is what greys out any choice that leads back to it.
        _conversation.mConversationTree[m_currentIndex].Visited = true;
        ConversationNode cNode = _conversation.mConversationTree[m_currentIndex];
        if (cNode is BossNode)
        {
            BossNode cBossNode = (BossNode)cNode;

            foreach (Button button in _choiceButtons)
            {
                button.gameObject.SetActive(false);
            }

            switch (cBossNode.m_bossNodeType)
            {
                case BossBattleType.Item:
                {
                    // The item list is built only when the window first opens; later passes just
                    // check for a pick.
                    if (!_itemWindow.activeInHierarchy)
                    {
                        _itemWindow.SetActive(true);
                        _chatWindow.SetActive(false);

                        for (int i = 0; i < _itemElements.Length; i++)
                        {
                            _itemElements[i].gameObject.SetActive(false);
                        }

                        int itemIterator = 0;
                        // Elements are filled in inventory order, and IDs the item manager does
                        // not know are skipped. Each element receives the item's inventory
                        // position, which OnItemSelected reads back.
                        foreach (int item in InventoryManager.m_singleton.m_inventory)
                        {
                            Item ItemRecord = ItemManager.GetItemByID(item);
                            if (ItemRecord == null)
                                continue;

                            var element = _itemElements[itemIterator];
                            element.SetText(ItemRecord.m_title); 
                            element.Initialize(InventoryManager.m_singleton.m_inventory.IndexOf(item), OnItemSelected);
                            element.gameObject.SetActive(true);
                                
                            itemIterator++;
                        }
                    }

                    if(m_selectedItem != null)
                    {
                        cBossNode.SelectItem(m_selectedItem.m_name);

                        if(cBossNode.IsItemSelected())
                        {
                            int nextNodeID = -1;

                            // Branch 0 follows a correct item. A wrong item records the failed
                            // attempt and follows branch 1.
                            if(cBossNode.IsCorrectItem())
                            {
                                nextNodeID = _conversation.GetNextNode(m_currentIndex, 0);
                            }
                            else
                            {
                                _conversation.FailedAttempt(m_currentIndex);
                                Conversation.FailedConversation();
                                nextNodeID = _conversation.GetNextNode(m_currentIndex, 1);

                            }

                            // Clearing the pick stops the next pass from answering the node again.
                            m_selectedItem = null;
                            m_selectedItemID = -1;

                            _conversation.PerformCharacterResponseToNode(nextNodeID);
                            m_currentIndex = nextNodeID;
                        }
                    }

                    break;
                }
                case BossBattleType.Card:
                {
                    break;
                }
            }
        }
        else
        {
            _itemWindow.SetActive(false);

            if (cNode is CriticalBiasNode)
            {
                foreach (Button button in _choiceButtons)
                {
                    button.gameObject.SetActive(false);
                }

                CriticalBiasNode criticalBiasNode = cNode as CriticalBiasNode;

                var biasController = _uiCanvas.GetController<InGameBiasIncidentUIController>();
                // The active check keeps repeated GUI passes from setting the incident up again.
                // Next stays disabled until OnCriticalBiasSelected turns it back on.
                if (!biasController.IsActive)
                {
                    biasController.SetupInitialize(criticalBiasNode.m_criticalBiasName, OnCriticalBiasSelected);
                    biasController.IsActive = true;
                    _nextButton.interactable = false;
                }
                
            }
            else if(cNode is ItemNode)
            {
                foreach (Button button in _choiceButtons)
                {
                    button.gameObject.SetActive(false);
                }
            }
            else
            {
                _chatWindow.SetActive(true);

                if (cNode is ChoiceNode)
                {
                    _nextButton.gameObject.SetActive(false);
                    List<string> optionText = _conversation.GetOptionText(m_currentIndex);
                    // Example: three options show buttons 0 to 2, and the following loop hides the
                    // rest. Any option that leads to an already visited node is drawn grey.
                    for (int i = 0; i < optionText.Count; i++)
                    {
                        _choicesText[i].color = Color.white;
                        _choicesText[i].text = optionText[i];
                        int nextNodeID = _conversation.GetNextNode(m_currentIndex, i);
                        if (nextNodeID >= 0 && _conversation.mConversationTree[nextNodeID].Visited == true)
                        {
                            _choicesText[i].color = new Color(0.39215687f, 0.39215687f, 0.39215687f);
                        }

                        if (!_choiceButtons[i].gameObject.activeInHierarchy)
                        {
                            _choiceButtons[i].gameObject.SetActive(true);
                        }
                    }

                    for (int i = optionText.Count; i < _choiceButtons.Length; i++)
                    {
                        _choiceButtons[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    foreach (Button button in _choiceButtons)
                    {
                        button.gameObject.SetActive(false);
                    }

                    _nextButton.gameObject.SetActive(true);

                    if (!_character.isGeneric)
                    {
                        _portrait.gameObject.SetActive(true);
                        _chatBubbleSwoosh.SetActive(true);
                    }
                    else
                    {
                        _portrait.gameObject.SetActive(false);
                        _chatBubbleSwoosh.SetActive(false);
                    }

                    // Action nodes show no text and are skipped straight to their next node.
                    if (_conversation.IsActionNode(m_currentIndex))
                    {
                        m_currentIndex = _conversation.GetNextNode(m_currentIndex);
                    }
                    else
                    {
                        _dialog.text = _conversation.GetNodeMainText(m_currentIndex);
                    }
                }
            }
        }

        // Voice-over starts once per node change. PlayVoiceOver's result records whether this node
        // had a line at all.
        if (m_currentIndex != m_lastPlayedVoiceOverNode)
        {
            m_lastPlayedVoiceOverNode = m_currentIndex;
            m_voLinePlayed = _conversation.PlayVoiceOver(m_currentIndex);
            m_voStartTime = Time.time;
        }

        bool isVoiceOverPlaying = MusicManager.VoiceOverPlaying();
        
        // auto-advance if the line received VO, it's not currently playing, and the minimum play time is met
        if (!_character.isGeneric
            && MusicManager.GetVoiceVolume() != 0
            && m_lastPlayedVoiceOverNode == m_currentIndex
            && m_voLinePlayed
            && !isVoiceOverPlaying
            && (Time.time - m_voStartTime) >= m_minimumNodePlayTime)
        {
            // Example: a voiced line that starts at 10.0 s and ends at 11.0 s advances at 12.0 s.
            // Storing that time makes the next button ignore clicks until 13.5 s.
            int next = _conversation.GetNextNode(m_currentIndex);
            m_currentIndex = next;
            _conversation.PerformCharacterResponseToNode(m_currentIndex);
            m_autoAdvanceTime = Time.time;
            // Cleared so this node cannot advance again; the next pass starts the voice-over for
            // the new node.
            m_voLinePlayed = false;
        }
    }

    private void OnNextButtonClicked()
    {
        // Clicks inside the buffer after an auto-advance are dropped so they do not skip the line
        // that just began.
        if (!PreventProgressForAutoNode())
        {
            int next = _conversation.GetNextNode(m_currentIndex);
            _conversation.PerformCharacterResponseToNode(next);
            m_currentIndex = next;
        }
    }

    /// <summary>
    /// Results map to conversation branches: correct goes to 0, ignored to 1 and incorrect to 2.
    /// </summary>
    private void OnCriticalBiasSelected(BiasIncidentResult result)
    {
        switch(result)
        {
            case BiasIncidentResult.IGNORED:
            {
                m_currentIndex = _conversation.GetNextNode(m_currentIndex, 1);
                break;
            }
            case BiasIncidentResult.INCORRECT:
            {
                m_currentIndex = _conversation.GetNextNode(m_currentIndex, 2);
                break;
            }
            case BiasIncidentResult.CORRECT:
            {
                m_currentIndex = _conversation.GetNextNode(m_currentIndex, 0);
                break;
            }
        }

        _conversation.PerformCharacterResponseToNode(m_currentIndex);

        _nextButton.interactable = true;

    }

    public void OnOptionButtonClicked (int index)
    {
		// A negative next node means there is no target, and the click does nothing.
		int next = _conversation.GetNextNode(m_currentIndex, index);
		if (next >= 0)
		{
        	m_currentIndex = next;
        	_conversation.PerformCharacterResponseToNode(m_currentIndex);
		}
    }

    public void OnItemSelected(int index)
    {
        // index is the inventory position stored on the element, not the element's slot in the
        // window.
        m_selectedItemID = InventoryManager.m_singleton.m_inventory[index];
        Item ItemRecord = ItemManager.GetItemByID(m_selectedItemID);
        if (ItemRecord != null)
        {
            m_selectedItem = ItemRecord;
        }
    }

    //Prevents the player from clicking next on a node that auto chains.
    public bool PreventProgressForAutoNode()
    {
        // A value of -1 means no recent auto-advance. Once the buffer has passed, the value is
        // reset to -1.
        if (m_autoAdvanceTime == -1)
        {
            return false;
        }
        else
        {
            //if the buffer time hasn't been reached, prevent the continue button input
            if ((Time.time - m_autoAdvanceTime) <= m_autoAdvanceClickBufferTime)
            {
                return true;
            }
            else
            {
                //if the buffer has been reached, we don't need to prevent advancement
                m_autoAdvanceTime = -1;
                return false;
            }
        }
    }

    public void Initialize (Character character, Conversation convo)
    {
        _character = character;
        _conversation = convo;
        m_lastPlayedVoiceOverNode = -1;

        _conversation.m_active = true;
        // The conversation chooses its starting node based on the character.
        m_currentIndex = _conversation.GetStartingIndex(character);
        _conversation.mLastDialogNodeID = -1;
        _portrait.sprite = character.m_characterPortrait;
        _dialog.text = string.Empty;
        IsActive = true;

        if (!_character.isGeneric)
        {
            // Non-generic characters halve the music and RestoreMusicVolume doubles it back, so
            // the two must stay paired. For example, 0.8 drops to 0.4 and returns to 0.8.
            MusicManager.SetMusicVolume(MusicManager.GetMusicVolume() / 2.0f);
        }
    }

    public void RestoreMusicVolume ()
    {
        // The null check means a call after Close, which clears _conversation, does not double the
        // volume again.
        if (_conversation != null && !_character.isGeneric)
        {
            MusicManager.SetMusicVolume(MusicManager.GetMusicVolume() * 2.0f);
        }
    }

    public void Close ()
    {
        RestoreMusicVolume();

        _conversation.m_active = false;
        ConversationSystem.BeginConvoSequenceOutro();
        // Game over is triggered here if the conversation failed, before the fail state is reset
        // for the next conversation.
        if (Conversation.FailedConversation())
        {
            QuestManager.GoToGameOverScreen();
        }
        Conversation.ResetFailState();

        Quest.playerCharacter.EnableIdleActions (true);

		if (_character.GetCharacterState () == CharacterState.Custom)
		{
			_character.PlayDefaultAnimation ();
		}

        // Listeners receive the conversation's name before the reference is dropped.
        Messenger<string>.Broadcast("ConversationEndedCallback", _conversation.mName);
        _conversation = null;
        IsActive = false;
    }
	
}
