/*
 * Shows or hides the cutscene overlay, passing m_immediate through to the controller. A blocking
 * action is marked finished by the next Update call after Execute. A non-blocking one is marked
 * finished inside Execute.
 */
using UnityEngine;

/** GameAction to show or hide the cutscene player overlay. */
public class GameActionShowCutsceneOverlay : GameAction
{
    public enum OverlayGameActionBehavior
    {
        ShowOverlay,
        HideOverlay
    }

    public OverlayGameActionBehavior m_overlayBehavior;
    public bool m_immediate;

	// Update is called once per frame
	void Update ()
    {
        // Nothing happens until Execute has run.
        if (!hasExecuted)
        {
            return;
        }

        if (!hasFinished)
        {
            // Both behaviours finish on the first Update after Execute. It does not wait for the
            // overlay's own transition.
            switch(m_overlayBehavior)
            {
                case OverlayGameActionBehavior.ShowOverlay:
                    hasFinished = true;
                    break;

                case OverlayGameActionBehavior.HideOverlay:
                    hasFinished = true;
                    break;

                default:
                    break;
            }
        }
    }

    public override void Execute()
    {
        switch(m_overlayBehavior)
        {
            case OverlayGameActionBehavior.ShowOverlay:
                CutsceneOverlayUIController.Instance.ShowOverlay(m_immediate);
                break;

            case OverlayGameActionBehavior.HideOverlay:
                CutsceneOverlayUIController.Instance.HideOverlay(m_immediate);
                break;

            default:
                break;
        }

        hasExecuted = true;

        base.Execute();

        // Runs after base.Execute, so base.Execute still sees hasFinished as false.
        if (!blocking)
        {
            hasFinished = true;
        }
    }
}
