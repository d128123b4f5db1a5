/*
 * Runs a paged facilitator-guide menu where the user picks a chapter (quest) or a bias type, then
 * one bias event from the filtered list to launch. One pool of menu buttons, gathered from the row
 * parents, is reused for every screen. Each Populate method hides all the buttons and fills up to
 * six for the current page. The next and previous handlers change _pageIndex and repopulate
 * according to _state. Opening a chapter or bias type stores its index in PlayerPrefs, and Init
 * reads and deletes that key to reopen the same list.
 */
using System.Collections.Generic;
using System.Linq;
using BriveNex.Localization;
using BriveNex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FacilitatorGuideChapterSelectUIController : UIController
{
	/// <summary>
	/// The back button uses this to choose its target. The two *_BIAS_CHOICE states are the event
	/// lists reached from chapter select or bias select.
	/// </summary>
	private enum FacilitatorGuideState
	{
		CLOSED,
		CHAPTER_SELECT,
		CHAPTER_SELECT_BIAS_CHOICE,
		BIAS_SELECT,
		BIAS_SELECT_BIAS_CHOICE
	}

	[ SerializeField ]
	private TextMeshProUGUI _headerText;

	[ SerializeField ]
	private Button _nextButton;

	[ SerializeField ]
	private Button _previousButton;

	[ SerializeField ]
	private Button _backButton;

	[ SerializeField ]
	private Transform[] _rowParents;

    private List< FacilitatorGuideMenuButton > _menuButtons;

	/// <summary>
	/// Events filtered for the open chapter or bias type. The populate methods page through this
	/// list, and OnBiasSelect indexes into it.
	/// </summary>
	private List< BiasEvent > _biasEvents;
	
	/// <summary>
	/// Zero-based page number. It is reset to 0 when an event list opens or the guide closes to the
	/// title menu.
	/// </summary>
	private int _pageIndex;

	private const int BUTTONS_PER_PAGE = 6;
	
	private FacilitatorGuideState _state;

	private BiasEvent _biasEvent;

	private const string BIAS_SELECTION = "biasSelection";
	private const string CHAPTER_SELECTION = "chapterSelection";

	public override void Init( UIManager manager, UICanvas canvas )
	{
		base.Init( manager, canvas );

		_menuButtons = new List<FacilitatorGuideMenuButton>();
		_biasEvents = new List<BiasEvent>();

		_previousButton.onClick.AddListener( OnPreviousButtonSelected );
		_nextButton.onClick.AddListener( OnNextButtonSelected );
		_backButton.onClick.AddListener( OnBackButtonSelected );
        
		foreach ( Transform rowParent in _rowParents )
        {
			// Passing true includes inactive children, so buttons already hidden by HideButtons
			// are still collected.
			FacilitatorGuideMenuButton[] menuButtons = rowParent.GetComponentsInChildren<FacilitatorGuideMenuButton>(true);

			_menuButtons.AddRange( menuButtons );
		}

		// Each button receives its position in the combined list, in row-parent order.
		int menuButtonIndex = 0;
		foreach ( FacilitatorGuideMenuButton menuButton in _menuButtons )
		{
			menuButton.Initialize( menuButtonIndex );
			menuButtonIndex++;
		}

		HideButtons();

		_state = FacilitatorGuideState.CLOSED;

		// The bias key is checked first, so if both keys exist only the bias list opens and the
		// chapter key is left in place.
		if ( PlayerPrefs.HasKey( BIAS_SELECTION ) )
		{
			int biasIndex = PlayerPrefs.GetInt( BIAS_SELECTION );

			IsActive = true;

			// The key is deleted before opening, but OpenBiasType writes it again with the same
			// index.
			PlayerPrefs.DeleteKey( BIAS_SELECTION );

			OpenBiasType( biasIndex );
		}
		else if ( PlayerPrefs.HasKey( CHAPTER_SELECTION ) )
		{
			int chapterIndex = PlayerPrefs.GetInt( CHAPTER_SELECTION );

			IsActive = true;

			PlayerPrefs.DeleteKey( CHAPTER_SELECTION );

			OpenChapterBiases( chapterIndex );
		}
	}

	private void HideButtons()
	{
		foreach( FacilitatorGuideMenuButton menuButton in _menuButtons )
		{
			menuButton.ShowMenuButton( false );
		}
	}

	private void DisableButtons()
	{
		foreach ( FacilitatorGuideMenuButton menuButton in _menuButtons )
		{
			menuButton.Disable();
		}
	}

	private void OnBackButtonSelected()
	{
		switch( _state )
		{
			case FacilitatorGuideState.CHAPTER_SELECT:
				// Leaving a top-level list hands control back to TitleNavUIController and resets
				// paging.
				IsActive = false;
				_uiCanvas.GetController< TitleNavUIController >().IsActive = true;
				_state = FacilitatorGuideState.CLOSED;
				_pageIndex = 0;
				break;

			case FacilitatorGuideState.CHAPTER_SELECT_BIAS_CHOICE:
				OpenChapterSelect();
				// Deleting the key stops the next Init from reopening this chapter's event list.
				PlayerPrefs.DeleteKey( CHAPTER_SELECTION );
				break;

			case FacilitatorGuideState.BIAS_SELECT_BIAS_CHOICE:
				OpenBiasSelect();
				PlayerPrefs.DeleteKey( BIAS_SELECTION );
				break;

			case FacilitatorGuideState.BIAS_SELECT:
				IsActive = false;
				_uiCanvas.GetController< TitleNavUIController >().IsActive = true;
				_state = FacilitatorGuideState.CLOSED;
				_pageIndex = 0;
				break;
		}
	}

	private void OnNextButtonSelected()
	{
		// There is no upper bound here, because the populate methods hide the next button on the
		// last page.
		_pageIndex += 1;

		switch( _state )
		{			
			case FacilitatorGuideState.BIAS_SELECT:
				PopulateBiasSelect();
				break;

			case FacilitatorGuideState.CHAPTER_SELECT_BIAS_CHOICE:
				PopulateChapterBiases();
				break;

			case FacilitatorGuideState.BIAS_SELECT_BIAS_CHOICE:
				PopulateBiasSelectBiases();
				break;
		}
	}

	private void OnPreviousButtonSelected()
	{
		// Clamped so the page can't go below 0.
		_pageIndex = Mathf.Max( 0, _pageIndex - 1 );

		switch( _state )
		{
			case FacilitatorGuideState.BIAS_SELECT:
				PopulateBiasSelect();
				break;

			case FacilitatorGuideState.CHAPTER_SELECT_BIAS_CHOICE:
				PopulateChapterBiases();
				break;

			case FacilitatorGuideState.BIAS_SELECT_BIAS_CHOICE:
				PopulateBiasSelectBiases();
				break;
		}
	}

	private void OnChapterSelected( int index )
	{
		OpenChapterBiases( index );
	}

	private void OnBiasTypeSelected( int index )
	{
		// The button gives its slot on the page, so the page offset is added. For example, page 2,
		// slot 3 gives 2*6+3 = 15.
		int biasIndex = _pageIndex * BUTTONS_PER_PAGE;
		biasIndex += index;

		OpenBiasType( biasIndex );
	}

	private void OnBiasSelect( int index )
	{
		index += _pageIndex * BUTTONS_PER_PAGE;
        // A slot past the end of the filtered list is ignored.
        if ( index < _biasEvents.Count )
        {
            _biasEvent = _biasEvents[ index ];

            // The chosen event is kept in _biasEvent until OnFadeOutComplete starts it after the
            // one-second fade.
            _uiCanvas.GetController< InGameFadeOverlayUIController >().FadeOut( 1f, OnFadeOutComplete );
            // All controls are locked during the fade, so a second selection or navigation can't
            // happen.
            _backButton.interactable = false;
            _nextButton.interactable = false;
            _previousButton.interactable = false;

            DisableButtons();
        }
	}

	private void PopulateChapterBiases()
	{
		HideButtons();
		_previousButton.gameObject.SetActive( _pageIndex > 0 );
		// Next shows only while events remain past this page. With 13 events, page 1 gives 12 <
		// 13, so it is shown; page 2 gives 18 < 13, so it is hidden.
		_nextButton.gameObject.SetActive( ( _pageIndex + 1 ) * BUTTONS_PER_PAGE < _biasEvents.Count );

		int menuButtonIndex = 0;
		// Buttons fill from slot 0, so the page's first event always lands on the first button.
		int start = BUTTONS_PER_PAGE * _pageIndex;
		for ( int i = start; i < start + BUTTONS_PER_PAGE; i++ )
		{
			if ( i < _biasEvents.Count )
            {
				BiasEvent biasEvent = _biasEvents[ i ];
				_menuButtons[ menuButtonIndex ].SetupButton( biasEvent.m_eventSprite, biasEvent.m_biasEventDisplayName.ToUpper(), OnBiasSelect );
				menuButtonIndex++;
			}
		}
	}

	private void PopulateBiasSelect()
	{
		HideButtons();

		if ( _pageIndex > 0 )
		{
			_previousButton.gameObject.SetActive( true );
		}
		else
		{
			_previousButton.gameObject.SetActive( false );
		}

		// The same last-page test as the event lists, made against the bias definition count.
		if ( ( _pageIndex + 1 ) * BUTTONS_PER_PAGE >= BiasManager.m_singleton.mBiasDefinitions.Count  )
		{
			_nextButton.gameObject.SetActive( false );
		}
		else
		{
			_nextButton.gameObject.SetActive( true );
		}

		int buttonIndex = 0;
		// Stops at the end of the definitions or after six buttons, whichever comes first.
		for ( int i = _pageIndex * BUTTONS_PER_PAGE; i < BiasManager.m_singleton.mBiasDefinitions.Count; i++ )
		{
			if ( buttonIndex >= BUTTONS_PER_PAGE )
			{
				break;
			}

			Bias definition = BiasManager.m_singleton.mBiasDefinitions[ i ].GetComponent< Bias >();
			_menuButtons[ buttonIndex ].SetupButton( definition.mSprite, definition.GetTitleText(), OnBiasTypeSelected );
			buttonIndex++;
		}
	}

	private void PopulateBiasSelectBiases()
	{
		HideButtons();
		_previousButton.gameObject.SetActive( _pageIndex > 0 );
		_nextButton.gameObject.SetActive( ( _pageIndex + 1 ) * BUTTONS_PER_PAGE < _biasEvents.Count );

		int menuButtonIndex = 0;
		for ( int i = _pageIndex * BUTTONS_PER_PAGE; i < ( _pageIndex + 1 ) * BUTTONS_PER_PAGE; i++ )
		{
			if ( i < _biasEvents.Count )
			{
				BiasEvent biasEvent = _biasEvents[ i ];
				_menuButtons[ menuButtonIndex ].SetupButton( biasEvent.m_eventSprite, biasEvent.m_biasEventDisplayName.ToUpper(), OnBiasSelect );
				menuButtonIndex++;
			}
		}
	}

	private void OnFadeOutComplete()
	{
		QuestManager.StartBiasEvent( _biasEvent );
	}

	public void OpenChapterSelect()
	{
		_headerText.text = "CHAPTER SELECT";

		HideButtons();

		// Only the first five quests are offered, and there is no paging on this screen.
		int quests = 5;
        _nextButton.gameObject.SetActive(false);
        _previousButton.gameObject.SetActive(false);

        Quest[] questList = QuestManager.GetQuests().ToArray();
        for ( int i = 0; i < quests && i < questList.Length; i++)
        {
	        Quest quest = questList[i];
			_menuButtons[ i ].SetupButton( quest.questSprite, quest.questName.ToUpper(), OnChapterSelected );
		}

		IsActive = true;
		_state = FacilitatorGuideState.CHAPTER_SELECT;
	}

	public void OpenBiasSelect()
	{
		_headerText.text = "BIAS SELECT";

		HideButtons();
        PopulateBiasSelect();

		IsActive = true;
		_state = FacilitatorGuideState.BIAS_SELECT;
    }

	public void OpenChapterBiases( int index )
	{
		// The index goes straight into the quest list and is the same value stored under
		// CHAPTER_SELECTION.
		Quest quest = QuestManager.GetQuests()[ index ];
		_pageIndex = 0;
		_headerText.text = quest.questName.ToUpper();

		HideButtons();
		_previousButton.gameObject.SetActive( false );
		_nextButton.gameObject.SetActive( false );

		BiasEvent[] biasEvents = BiasEventManager.BiasEvents;

		_biasEvents.Clear();

		foreach ( BiasEvent biasEvent in biasEvents )
        {
			// Events are matched to the chapter by comparing quest name strings.
			if ( quest.questName.Equals( biasEvent.m_quest.questName ) )
            {
				_biasEvents.Add( biasEvent );
            }
        }

		if ( _biasEvents.Count > BUTTONS_PER_PAGE )
        {
			_nextButton.gameObject.SetActive( true );
			_previousButton.gameObject.SetActive( true );
        }

		// This is stored so Init can reopen this chapter's events on its next run.
		PlayerPrefs.SetInt( CHAPTER_SELECTION, index );
		PopulateChapterBiases();

		_state = FacilitatorGuideState.CHAPTER_SELECT_BIAS_CHOICE;
	}

	public void OpenBiasType( int index )
	{
		Bias biasDefinition = BiasManager.m_singleton.mBiasDefinitions[ index ].GetComponent< Bias >();
		_pageIndex = 0;
		_headerText.text = biasDefinition.GetTitleText();

		HideButtons();

		BiasEvent[] biasEvents = BiasEventManager.BiasEvents;

		_biasEvents.Clear();

		foreach ( BiasEvent biasEvent in biasEvents )
		{
			// Events are matched to the bias type by comparing the names returned by GetName.
			if ( biasDefinition.GetName().Equals( biasEvent.m_biasEventType.GetName() ) )
            {
				_biasEvents.Add( biasEvent );
            }
        }

		if ( _biasEvents.Count > BUTTONS_PER_PAGE )
        {
			_nextButton.gameObject.SetActive( true );
			_previousButton.gameObject.SetActive( true );
        }
        else
        {
			_nextButton.gameObject.SetActive( false );
			_previousButton.gameObject.SetActive( false );
		}

		// This is stored so Init can reopen this bias type's events on its next run.
		PlayerPrefs.SetInt( BIAS_SELECTION, index );
		PopulateBiasSelectBiases();

		_state = FacilitatorGuideState.BIAS_SELECT_BIAS_CHOICE;
	}
}
