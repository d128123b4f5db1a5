/*
 * Title options menu. Clear Data opens a confirmation popup built from localization tags for the
 * header, body and buttons, and only its confirm callback wipes saves. Credits opens the credits
 * view.
 */
using BriveNex.UI;

public class TitleOptionsUIController : UIController
{
	#region Constants
	private const string CLEAR_DATA_HEADER_TAG = "title_clear_save_data_header";
	private const string CLEAR_DATA_BODY_TAG = "title_clear_save_data_body";
	#endregion
	public void OnClearDataSelected()
	{
		_uiCanvas.GetController<InGameGenericPopupUIController>().OpenDialog(CLEAR_DATA_HEADER_TAG,
																			CLEAR_DATA_BODY_TAG,
																			DeleteAllDataCallback,
																			CancelPrompt,
																			"in_game_okay",
																			"in_game_cancel",
																			false);
	}
	public void OnCreditsSelected()
	{
		_uiCanvas.GetController<CreditsUIController>().ShowCredits(true);
	}
	/// <summary>
	/// Runs on confirm: clears game save data, reloads quest states, then clears saved states.
	/// </summary>
	public void DeleteAllDataCallback()
	{
		GameManager.ClearSaveData();
		QuestManager.LoadQuestStates();
		StateManager.ClearSaveStates();
	}
	public void CancelPrompt()
	{
	}
}
