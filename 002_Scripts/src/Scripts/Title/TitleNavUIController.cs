/*
 * Main-menu controller. Init starts the title music, swaps the logo for the facilitator-guide
 * graphic, and hides the new, continue and chapter buttons. It shows the two facilitator-guide
 * buttons and wires them to open chapter select or bias select. Each facilitator handler
 * deactivates this menu before asking the chapter-select controller to open, and TitleCanvas skips
 * showing this menu while that controller is active. Continue passes QuestManager.ResumeGame as
 * the callback of a one-second fade-out. New activates the intro slides controller and plays its
 * sequence.
 */
using BriveNex.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main-menu screen, on initialization of the game. Also accessed when mission is completed, and
/// the the main menu should be loaded.
/// </summary>
public class TitleNavUIController : UIController
{
	[SerializeField]
	private SVGImporter.SVGImage _logo;
	[SerializeField]
	private Button _newButton;
	[SerializeField]
	private Button _continueButton;
	[SerializeField]
	private Button _chapterButton;
	[SerializeField]
	private Button _quitButton;
	[SerializeField]
	private AudioClip _titleMusic;

	// Facilitator Guide
	[SerializeField]
	private Button _facilitatorGuideChapterButton;
	[SerializeField]
	private Button _facilitatorGuideBiasButton;
	[SerializeField]
	private SVGImporter.SVGAsset _facilitatorGuideLogo;

	public override void Init(UIManager manager, UICanvas canvas)
	{
		base.Init(manager, canvas);
		MusicManager.PlayMusic(_titleMusic, true);

		_logo.vectorGraphics = _facilitatorGuideLogo;

		_chapterButton.gameObject.SetActive(false);
		_newButton.gameObject.SetActive(false);
		_continueButton.gameObject.SetActive(false);

		_facilitatorGuideBiasButton.gameObject.SetActive(true);
		_facilitatorGuideChapterButton.gameObject.SetActive(true);
		// Listeners are added inside Init, so each further Init call adds another copy and a click
		// would run the handler more than once.
		_facilitatorGuideChapterButton.onClick.AddListener(OnFacilitatorChapterSelected);
		_facilitatorGuideBiasButton.onClick.AddListener(OnFaciltatorBiasSelected);
	}

	protected override void UpdateView(bool wasActive, bool isActive)
	{
		base.UpdateView(wasActive, isActive);
	}
	public void OnNewGameClicked()
	{
		var introSlideController = _uiCanvas.GetController<InGameIntroSlidesController>();
		introSlideController.IsActive = true;
		introSlideController.PlayIntroSequence();
	}
	public void OnContinueSelected()
	{
		// Fade out UI canvas
		InGameFadeOverlayUIController.Instance.FadeOut(1f, QuestManager.ResumeGame);
	}
	public void OnQuitSelected()
	{
		Application.Quit();
	}
	public void OnFacilitatorChapterSelected()
	{
		IsActive = false;
		_uiCanvas.GetController<FacilitatorGuideChapterSelectUIController>().OpenChapterSelect();
	}
	public void OnFaciltatorBiasSelected()
	{
		IsActive = false;
		_uiCanvas.GetController<FacilitatorGuideChapterSelectUIController>().OpenBiasSelect();
	}
}
