/*
 * When the current bias event name matches m_biasName, fades out for one second, then opens the
 * main menu.
 */
using UnityEngine;

public class GameActionFacilitatorMainMenu : GameAction
{
    public string m_biasName;

    public override void Execute()
    {
        if (QuestManager.GetBiasEventName().Equals(m_biasName))
        {
            InGameFadeOverlayUIController.Instance.FadeOut(1.0f, OnFadeComplete);
        }
    }

    private void OnFadeComplete()
    {
        QuestManager.GoToMainMenu();
    }


}
