/*
 * Builds the chapter select carousel and lets the player replay a chapter after confirming. Init
 * loads every ChapterData asset from Resources and creates one slide per asset. Each activation
 * marks slides locked or unlocked from quest state and, on the first activation, adds them to the
 * carousel. Picking a slide locks screen input and opens a confirmation popup: confirming fades
 * out and replays the stored level index, while rejecting restores input. Update also watches for
 * a key sequence that resets quest states.
 */
using BriveNex.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class TitleChapterSelectUIController : UIController
{
	#region Private
	[SerializeField]
	private Button _backButton;
	[SerializeField]
	private Button _leftArrow;
	[SerializeField]
	private Button _rightArrow;
	[SerializeField]
	private ScrollRect _levelScrollRect;
	[SerializeField]
	private GameObject _slideObject;
	[SerializeField]
	private Transform _slideParent;
	[SerializeField]
	private HorizontalScrollSnap _carousel;
	#endregion
	#region Private Fields
	private bool _initialized;
	/// <summary>
	/// Holds the index the slide passed in until the fade completes; it is -1 until a slide is
	/// picked.
	/// </summary>
	int m_levelSelected = -1;
	private ChapterData[] _chapterData;
	private List<LevelSelectSlide> _chapterSlides;
	#endregion
	#region Constants
	private const string CHAPTER_DATA_PATH = "ChapterData";
	private const string PROGRESS_OVERRIDE_HEADER_TAG = "title_progress_override_header";
	private const string PROGRESS_OVERRIDE_BODY_TAG = "title_progress_override_body";
	#endregion
	#region Cheat Code
	KeyCode[] cheatCode = new KeyCode[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.B, KeyCode.A, KeyCode.B };
	bool cheatCodeActivated = false;
	/// <summary>
	/// Index of the next expected key in cheatCode.
	/// </summary>
	int cheatCodePosition = 0;
	#endregion

	/// <summary>
	/// Initialize commponent.
	/// </summary>
	/// <param name="manager"></param>
	/// <param name="canvas"></param>
	public override void Init(UIManager manager, UICanvas canvas)
	{
		base.Init(manager, canvas);
		_chapterData = Resources.LoadAll<ChapterData>(CHAPTER_DATA_PATH);
		_chapterSlides = new List<LevelSelectSlide>();
		foreach (ChapterData data in _chapterData)
		{
			GameObject slideObject = Instantiate(_slideObject);
			LevelSelectSlide chapterSlide = slideObject.GetComponent<LevelSelectSlide>();
			slideObject.transform.SetParent(_slideParent);
			// The slide reports back through OnLevelSelected with its level index.
			chapterSlide.SetupSlide(data, OnLevelSelected);
			_chapterSlides.Add(chapterSlide);
		}
	}
	/// <summary>
	/// Listens for the key sequence that resets the chapter states.
	/// </summary>
	public void Update()
	{
		if (!cheatCodeActivated) 
		{
			// A wrong key resets progress to zero, even when that key is the first in the
			// sequence. For example, Up then Up leaves the position at 0, so the sequence must
			// restart with a fresh Up.
			if (Input.GetKeyDown(cheatCode[cheatCodePosition]))
			{
				cheatCodePosition++;
				if (cheatCodePosition >= cheatCode.Length)
				{
					// The sequence works once per controller instance, and no keys are checked
					// after that. The UpdateView call below passes false for wasActive to re-run
					// the slide refresh, which only happens while the screen is active.
					cheatCodeActivated = true;
					// All quests are asynchronously unlocked. Start, then Put them back to not started...
					// This is a fun little hack, because it's the only way that quests will check
					// Unlocks after the initial QM loads the first time.
					foreach (GameObject obj in QuestManager.m_singleton.questPrefabs)
					{
						QuestManager.SetQuestState(obj.GetComponent<Quest>().questName, QuestState.NotStarted);
					}
					// Refresh the slides.
					UpdateView(false, IsActive);
				}
			}
			else if (Input.anyKeyDown)
			{
				cheatCodePosition = 0;
			}
		}
	}
	/// <summary>
	/// Initialize ChapterSlides.
	/// </summary>
	/// <param name="wasActive"></param>
	/// <param name="isActive"></param>
	protected override void UpdateView(bool wasActive, bool isActive)
	{
		base.UpdateView(wasActive, isActive);
		if (!wasActive & isActive)
		{
			int i = 0;
			foreach (Quest quest in QuestManager.GetQuests())
			{
				// Slides are matched to quests by position, so GetQuests and the loaded
				// ChapterData must come in the same order, with at least as many slides as quests.
				if (QuestManager.GetQuestState(quest.questName) != QuestState.Locked)
				{
					_chapterSlides[i].SetSlideUnlocked();
				}
				else
				{
					_chapterSlides[i].SetSlideLocked();
				}
				++i;
			}
			// Slides are added to the carousel only on the first activation; later activations
			// only update their lock state.
			if (!_initialized)
			{
				foreach (LevelSelectSlide slide in _chapterSlides)
				{
					_carousel.AddChild(slide.gameObject);
					_initialized = true;
				}
				_carousel.CheckPageButtons();
			}
		}
	}
	/// <summary>
	/// Prompt the player before loading the selected chapter.
	/// </summary>
	/// <param name="levelIndex"></param>
	#region Callbacks
	public void OnLevelSelected(int levelIndex)
	{
		m_levelSelected = levelIndex;
		// Input stays locked while the popup is open so the carousel can't move and no other
		// chapter can be picked; rejecting turns it back on.
		ToggleScreenInput(false);
		Canvas.GetController<InGameGenericPopupUIController>().OpenDialog(PROGRESS_OVERRIDE_HEADER_TAG,
																			PROGRESS_OVERRIDE_BODY_TAG,
																			OnLevelSelectConfirm,
																			OnLevelSelectReject,
																			"in_game_okay",
																			"in_game_cancel",
																			false);
	}
	private void OnLevelSelectConfirm()
	{
		Canvas.GetController<InGameFadeOverlayUIController>().FadeOut(1f, OnFadeOutComplete);
	}
	private void OnFadeOutComplete()
	{
		QuestManager.ReplayQuest(m_levelSelected);
	}
	private void OnLevelSelectReject()
	{
		ToggleScreenInput(true);
	}
	#endregion
	private void ToggleScreenInput(bool enabled)
	{
		foreach (LevelSelectSlide slide in _chapterSlides)
		{
			slide.TogglePlayButton(enabled);
		}
		_backButton.interactable = enabled;
		_leftArrow.interactable = enabled;
		_rightArrow.interactable = enabled;
		// Horizontal scrolling is turned off along with the buttons, so dragging can't change the
		// page.
		_levelScrollRect.horizontal = enabled;
	}
}
