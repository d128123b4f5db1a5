/*
 * The class names of the UI controllers. Unity stores enum fields as their integer value, so
 * inserting or reordering members shifts the value of every member after them in serialized data.
 */
namespace BriveNex.UI
{
    // Each member is the class name of a UIController, resolved through UIUtilities.GetType.
    public enum UIControllerTypes
    {
        AlmanacListItemUIController,
        AlmanacListUIController,
        AlmanacResourcesUIController,
        BuildVersionUIController,
        CreditsUIController,
        FacilitatorGuideChapterSelectUIController,
        FullscreenOverlayUIController,
        CutsceneOverlayUIController,
        GameOverUIController,
        InGameBiasIncidentUIController,
        InGameConversationUIController,
        /// <summary>
        /// The name must match the class's simple name exactly, even where it lacks the usual
        /// UIController suffix. Otherwise the lookup returns null.
        /// </summary>
        InGameConversationInternalDialogueController,
        InGameFadeOverlayUIController,
        MissionCompleteUIController,
        OutroUIController,
        TitleChapterSelectUIController,
        TitleNavUIController,
        TitleOptionsUIController,
        InGameGenericPopupUIController,
        InGameGoalsUIController,
        InGameHUDUIController,
        InGameIntroSlidesController,
        InGameInventoryItemsUIController,
        InGameNotificationUIController,
        InGameOptionPopupUIController,
        InGameOptionsUIController
    }
}
