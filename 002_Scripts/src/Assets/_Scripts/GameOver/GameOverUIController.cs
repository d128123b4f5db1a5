/*
 * Drives the game-over screen: when it becomes active it starts its music if one is set and, after
 * half a second, switches a character found by scene name to its game-over animation set and plays
 * an anguish animation once. Either button fades the screen out over one second, then resumes the
 * game or loads the main menu.
 */
using BriveNex.UI;
using UnityEngine;
using UnityEngine.UI;

public class GameOverUIController: UIController
{
    [SerializeField]
    private AudioClip m_music;

    [SerializeField]
    private Button m_continueButton;

    [SerializeField]
    private Button m_quitButton;

    public override void Init(UIManager manager, UICanvas canvas)
    {
        base.Init(manager, canvas);
        m_continueButton.onClick.AddListener(OnContinueSelected);
        m_quitButton.onClick.AddListener(OnQuitSelected);
    }

    protected override void UpdateView(bool wasActive, bool isActive)
    {
        base.UpdateView(wasActive, isActive);
        if (!wasActive && isActive)
        {
            StartCoroutine(PlayJamalAnimation());

            if (m_music != null)
            {
                MusicManager.PlayMusic(m_music, true);
            }
        }
    }

    System.Collections.IEnumerator PlayJamalAnimation()
    {
        // Have to do it here cause the states are (and should be) detached from monobehaviours.
        yield return new WaitForSeconds(0.5f);
        Character jamal = GameObject.Find("Jamal").GetComponent<Character>();
        AnimationManager.SetAnimationLayer(jamal, AnimationSet.GameOver);
        jamal.PlayCustomAnimationOnce(ActionAnimation.Anguish);
        yield return 0;
    }

    private void OnContinueSelected()
    {
        // Both buttons are locked before the fade starts so a second click cannot queue another
        // fade callback.
        m_continueButton.interactable = false;
        m_quitButton.interactable = false;
        var fade = _uiCanvas.GetController<InGameFadeOverlayUIController>();
        fade.FadeOut(1.0f, QuestManager.ResumeGame);
    }

    private void OnQuitSelected()
    {
        m_continueButton.interactable = false;
        m_quitButton.interactable = false;
        var fade = _uiCanvas.GetController<InGameFadeOverlayUIController>();
        fade.FadeOut(1.0f, LoadMainMenu);
    }

    private void LoadMainMenu()
    {
        QuestManager.LoadLevel("Main Menu");
    }
}
