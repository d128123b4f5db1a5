/*
 * Handles a conversation node that marks the start or the end of a bias event; reaching the end of
 * the active event fades the screen out and returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class BiasEventNode : ConversationNode
{
    public BiasEventNodeType EventType { get; set; }
    public string BiasEventName { get; set; }

    /// <summary>
    /// Returns false only when this node ends the active bias event and the fade has begun, and
    /// true otherwise.
    /// </summary>
    public bool DoAction()
    {
        switch (EventType)
        {
            case BiasEventNodeType.Start:
                // Do nothing...
                break;
            case BiasEventNodeType.End:
                if (QuestManager.GetBiasEventName().Equals(BiasEventName))
                {
                    InGameCanvas.Instance.DisableAllControllers();
                    // Controllers are switched off before the one-second fade, and OnFadeComplete
                    // then calls QuestManager.GoToMainMenu.
                    InGameFadeOverlayUIController.Instance.FadeOut(1.0f, OnFadeComplete);
                    return false;
                }

                break;
        }

        return true;
    }

    private void OnFadeComplete()
    {
        QuestManager.GoToMainMenu();
    }
}
