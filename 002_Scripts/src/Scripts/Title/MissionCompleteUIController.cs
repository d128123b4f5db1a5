/*
 * Fills and shows the end-of-mission screen. Init caches and hides the bias and achievement toggle
 * slots and wires up the two buttons. ShowMissionComplete then writes the quest title, lists
 * encountered bias examples and completed secret objectives ahead of the missed ones, formats the
 * elapsed time and activates the view. Activating and deactivating the view adjusts the shared
 * mouse-disable counter. Either button locks both buttons, sends the quest complete event and
 * fades out, then goes to the next quest or the main menu.
 */
using BriveNex.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MissionCompleteUIController : UIController
{
	#region Private Variables
	[SerializeField]
	private TextMeshProUGUI _header;
	[SerializeField]
	private TextMeshProUGUI _time;
	[SerializeField]
	private Transform _biasEncountersParent;
	[SerializeField]
	private Transform _achievementsAquiredParent;
	[SerializeField]
	private Button _quitButton;
	[SerializeField]
	private Button _nextButton;
	[SerializeField]
	private TextMeshProUGUI _nextButtonText;
	#endregion
	#region Private Fields
	/// <summary>
	/// Set in Init, so Instance is null until this controller has been initialised.
	/// </summary>
	private static MissionCompleteUIController _instance;
	private AchievementToggle[] _biasEncounters;
	private AchievementToggle[] _achievements;
	#endregion
	#region Public Properties
	public static MissionCompleteUIController Instance { get { return _instance; } }
	#endregion
	public override void Init(UIManager manager, UICanvas canvas)
	{
		base.Init(manager, canvas);
		// Passing true also collects toggles on inactive children, so the slots can start hidden
		// in the scene.
		_biasEncounters = _biasEncountersParent.GetComponentsInChildren<AchievementToggle>(true);
		foreach (AchievementToggle toggle in _biasEncounters)
		{
			toggle.gameObject.SetActive(false);
		}
		_achievements = _achievementsAquiredParent.GetComponentsInChildren<AchievementToggle>(true);
		foreach (AchievementToggle toggle in _achievements)
		{
			toggle.gameObject.SetActive(false);
		}
		_instance = this;
		_quitButton.onClick.AddListener(OnExitSelected);
		_nextButton.onClick.AddListener(OnContinueSelected);
	}
	protected override void UpdateView(bool wasActive, bool isActive)
	{
		base.UpdateView(wasActive, isActive);
		// DisableMouse works as a counter shared with other code: each activation adds one and the
		// matching deactivation removes it, so these two branches must stay paired.
		if (isActive && !wasActive)
		{
			MouseController.DisableMouse++;
		}
		else if (!isActive & wasActive)
		{
			MouseController.DisableMouse--;
		}
	}
	/// <summary>
	/// Displays the level completion stats screen, upon completion of a level. Show
	/// biases "Discovered" and Achievements Met.
	/// </summary>
	public void ShowMissionComplete()
	{
		// The other controllers on the canvas are disabled first so only this screen shows.
		_uiCanvas.DisableAllControllers();
		Quest quest = QuestManager.GetActiveQuest();
		_header.text = "Completed " + quest.questName + "!";
		// Adding Bias Examples
		// Add discovered Bias Examples first.
		{
			// One index runs across both loops, so encountered examples fill the first slots and
			// unencountered ones follow. With three examples where only the second was met, slots
			// 0, 1 and 2 get the second, first and third. There must be at least as many slots as
			// examples, or the indexing throws.
			int i = 0;
			foreach (GameObject biasEx in BiasManager.m_singleton.mBiasExamples)
			{
				BiasExample example = biasEx.GetComponent<BiasExample>();
				if (example.HasEncountered())
				{
					AchievementToggle toggle = _biasEncounters[i];
					toggle.SetupToggle(example.m_bias.GetTitleText(), example.BiasHint, true);
					++i;
				}
			}
			// Fill in remaining BiasExample slots with undiscovered Bias Examples so player
			// is aware of which biases they have not encountered.
			foreach (GameObject biasEx in BiasManager.m_singleton.mBiasExamples)
			{
				BiasExample example = biasEx.GetComponent<BiasExample>();
				if (!example.HasEncountered())
				{
					AchievementToggle toggle = _biasEncounters[i];
					toggle.SetupToggle(example.m_bias.GetTitleText(), example.BiasHint, false);
					++i;
				}
			}
		}
		// Adding Secret Achievements
		// All undiscovered quests are secret, and won't be displayed to player.
		{
			// Only objectives marked Secret are listed. Completed ones take the first slots and
			// incomplete ones the rest, through the same shared index.
			int i = 0;
			List<QuestObjective> objectives = QuestManager.GetActiveQuest().objectives;
			foreach (QuestObjective objective in objectives)
			{
				if (objective.state == ObjectiveState.Complete && objective.visability == QuestVis.Secret)
				{
					AchievementToggle achieve = _achievements[i];
					achieve.SetupToggle(objective.questName, objective.hint, true);
					++i;
				}
			}
			// Fill in missing bias example matches with undiscovered secret achievments, so
			// player can see which secrets they have not achieved.
			foreach (QuestObjective objective in objectives)
			{
				if (objective.state != ObjectiveState.Complete && objective.visability == QuestVis.Secret)
				{
					AchievementToggle achieve = _achievements[i];
					achieve.SetupToggle(objective.questName, objective.hint, false);
					++i;
				}
			}
		}
		// Setup Time Talk
		float timeToComplete = QuestManager.m_singleton.GetTimeSpentOnQuest();
		// For 3725.4 seconds: hours is 1, minutes is 62 % 60 = 2, padded to 02, and seconds is
		// 3725 % 60 = 5, padded to 05, giving 1:02:05. Hours are never padded.
		int hours = (int)(timeToComplete / 3600);
		int minutes = (int)(timeToComplete / 60) % 60;
		string minutesPrefix = "";
		if (minutes < 10)
		{
			minutesPrefix = "0";
		}
		int seconds = ((int)timeToComplete) % 60;
		string secondsPrefix = "";
		if (seconds < 10)
		{
			secondsPrefix = "0";
		}
		_time.text = hours.ToString() + ":" + minutesPrefix + minutes.ToString() + ":" + secondsPrefix + seconds.ToString();
		// When the quest ID is -1, the next button is relabelled and the quit button hidden, which
		// leaves continue as the only choice.
		if (QuestManager.m_singleton.GetQuestID() == -1)
		{
			_nextButtonText.text = "CONTINUE";
			_quitButton.gameObject.SetActive(false);
		}
		IsActive = true;
	}
	#region Callbacks
	private void OnExitSelected()
	{
		// Both buttons are locked so a second click can't start another fade. The completion event
		// is sent straight away, before the one-second fade ends.
		_nextButton.interactable = false;
		_quitButton.interactable = false;
		_uiCanvas.GetController<InGameFadeOverlayUIController>().FadeOut(1f, OnMainMenuFadeComplete);
		QuestManager.GetActiveQuest().SendQuestCompleteEvent();
	}
	private void OnContinueSelected()
	{
		_nextButton.interactable = false;
		_quitButton.interactable = false;
		// This path clears save states before its fade, while the main-menu path clears them after
		// its fade.
		StateManager.ClearSaveStates();
		_uiCanvas.GetController<InGameFadeOverlayUIController>().FadeOut(1f, OnNextLevelFadeComplete);
		QuestManager.GetActiveQuest().SendQuestCompleteEvent();
	}
	private void OnNextLevelFadeComplete()
	{
		// Runs once the fade ends, hiding the screen before the next quest starts.
		IsActive = false;
		QuestManager.m_singleton.StartNextQuest();
	}
	private void OnMainMenuFadeComplete()
	{
		IsActive = false;
		StateManager.ClearSaveStates();
		QuestManager.GoToMainMenu();
	}
	#endregion
}
