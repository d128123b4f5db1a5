/*
 * Fades the screen to or from black through the fade overlay controller. It finishes when the fade
 * callback runs or when Update sees the overlay already in the target state.
 */
using UnityEngine;

public class GameActionFadeScreen : GameAction {	

	public enum FadeType {
		FadeToBlack,
		FadeFromBlack
	};

	public FadeType m_fadeType;

	void Update () {
	
		// Polling covers the case where Execute started no fade, so no callback will come.
		if (hasExecuted && !hasFinished) {		

			if (m_fadeType == FadeType.FadeFromBlack &&
				InGameFadeOverlayUIController.CurrentFadeState == InGameFadeOverlayUIController.FadeStates.FadedIn ) {
                hasFinished = true;
			} else if (m_fadeType == FadeType.FadeToBlack &&
				InGameFadeOverlayUIController.CurrentFadeState == InGameFadeOverlayUIController.FadeStates.FadedOut ) {
                hasFinished = true;
			}
		}
	}

	public override void Execute() {

		// Reset has finished to false. This is used by actions that only want to run once.
		if (hasExecuted && hasFinished)
			hasFinished = false;
		
		switch (m_fadeType) {
		case FadeType.FadeToBlack:

			// If the screen is already faded out, no fade starts, and Update sets hasFinished on
			// the next frame from the state check.
			if (!(InGameFadeOverlayUIController.CurrentFadeState == InGameFadeOverlayUIController.FadeStates.FadedOut)) {
				InGameFadeOverlayUIController.Instance.FadeOut (1.0f, FadeComplete);					
			}
			break;
		case FadeType.FadeFromBlack:

			if (!(InGameFadeOverlayUIController.CurrentFadeState == InGameFadeOverlayUIController.FadeStates.FadedIn)) {
				InGameFadeOverlayUIController.Instance.FadeIn (1.0f, FadeComplete);					
			}
			break;
		}

		hasExecuted = true;

		base.Execute ();
	}

	void FadeComplete() {
        hasFinished = true;
	}
}
