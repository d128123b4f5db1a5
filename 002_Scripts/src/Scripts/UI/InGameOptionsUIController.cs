/*
 * Settings window that links the music, sound and voice sliders to MusicManager and the pathfinder
 * toggle to WaypointManager, and runs the quit-to-menu flow. Quitting hides the window and opens a
 * confirm popup. Cancel reopens the window, and confirm fades out over one second before sending
 * the quest exit event and returning to the main menu.
 */
using BriveNex.UI;
using UnityEngine;
using UnityEngine.UI;

public class InGameOptionsUIController : UIController
{
    [SerializeField]
    private Slider _musicSlider = null;

    [SerializeField]
    private Slider _soundSlider = null;
    
    [SerializeField]
    private Slider _voiceSlider = null;

    [SerializeField]
    private Toggle _pathfinderToggle = null;

    [SerializeField]
    private Toggle _qualityToggle = null;

    [SerializeField]
    private Button _quitButton = null;

    public override void Init(UIManager manager, UICanvas canvas)
    {
        base.Init(manager, canvas);

        // The sliders take their stored values before any listener is attached, so these
        // assignments don't call back into MusicManager.
        _musicSlider.value = MusicManager.GetMusicVolume();
        _soundSlider.value = MusicManager.GetSoundVolume();
        _voiceSlider.value = MusicManager.GetVoiceVolume();

        if(WaypointManager.m_singleton != null)
        {
            _pathfinderToggle.isOn = WaypointManager.m_singleton.ShouldDisplay;
        }

        // Music/Sound Slider events
        _musicSlider.onValueChanged.AddListener(OnMusicVolumeChanged);
        _soundSlider.onValueChanged.AddListener(OnSoundVolumeChanged);
        _voiceSlider.onValueChanged.AddListener(OnVoiceColumeChanged);

        // Toggle events
        _pathfinderToggle.onValueChanged.AddListener(OnPathfinderValueChanged);
        _qualityToggle.onValueChanged.AddListener(OnQualityValueChanged);

        // QuitButton;
        _quitButton.onClick.AddListener(OnQuitButtonSelected);
    }

    protected override void UpdateView(bool wasActive, bool isActive)
    {
        base.UpdateView(wasActive, isActive);

        if (isActive && !wasActive)
        {
            // The toggle is synced again each time the window opens so it shows changes made since
            // Init. The mouse counter raised here is lowered when the window closes.
            _pathfinderToggle.isOn = WaypointManager.m_singleton.ShouldDisplay;
            MouseController.DisableMouse++;
        }
        else if (!isActive && wasActive)
        {
            MouseController.DisableMouse--;
        }
    }

    public void OnMusicVolumeChanged(float value)
    {
        MusicManager.SetMusicVolume(value);
    }

    public void OnSoundVolumeChanged(float value)
    {
        MusicManager.SetSoundVolume(value);
    }

    public void OnVoiceColumeChanged(float value)
    {
        MusicManager.SetVoiceVolume(value);
    }

    public void OnPathfinderValueChanged(bool value)
    {
        WaypointManager.m_singleton.ShouldDisplay = value;
    }

    public void OnQualityValueChanged(bool value)
    {
    }

    public void OnQuitButtonSelected()
    {
        // This window is hidden while the confirm popup is up, and OnCancelSelected shows it
        // again.
        _uiCanvas.GetController<InGameGenericPopupUIController>().OpenDialog("Quit to Main Menu?", "All unsaved progress will be lost, are you sure you want to quit?", OnQuitSelected, OnCancelSelected);
        IsActive = false;
    }

    private void OnQuitSelected()
    {
        IsActive = false;

        // The quest exit and the return to the menu wait until the one-second fade has finished.
        Canvas.GetController<InGameFadeOverlayUIController>().FadeOut(1.0f, OnFadeComplete);
    }

    private void OnFadeComplete()
    {
        QuestManager.GetActiveQuest().SendQuestExitEvent();
        QuestManager.QuitToMainMenu();
    }

    private void OnCancelSelected()
    {
        IsActive = true;
    }
}
