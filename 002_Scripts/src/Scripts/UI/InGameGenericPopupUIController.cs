using System;
using BriveNex.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Controls generic popups used in game, takes in two callbacks, one for confirmed and one for cancelled.
/// Could add Text boxes to the Popup if more text is needed by in game objects.
/// </summary>
public class InGameGenericPopupUIController : BriveNex.UI.UIController
{
    [SerializeField]
    private TextMeshProUGUI _headerText = null;

    [SerializeField]
    private TextMeshProUGUI _bodyText = null;

    [SerializeField]
    private Button _confirmButton = null;

    [SerializeField]
    private TextMeshProUGUI _confirmButtonText = null;

    [SerializeField]
    private Button _cancelButton = null;

    [SerializeField]
    private TextMeshProUGUI _cancelButtonText = null;

    [SerializeField]
    private Button _closeButton = null;

    private static InGameGenericPopupUIController _instance;
    private Action _confirmHandler;
    private Action _cancelHandler;

    public static InGameGenericPopupUIController Instnace { get { return _instance; } }

    public override void Init(BriveNex.UI.UIManager manager, BriveNex.UI.UICanvas canvas)
    {
        base.Init(manager, canvas);
        // Instnace stays null until Init runs, and the last controller to run Init replaces any
        // earlier one.
        _instance = this;
    }


    /// <summary>
    /// Opens a pop up dialog with header, body and buttons.
    /// </summary>
    public void OpenDialog(string headerTextTag, string bodyTextTag, Action confirmCallback, Action cancelCallback = null, string confirmButtonTextTag = "in_game_okay", string cancelButtonTextTag = "in_game_cancel", bool allowClose = true)
    {
        // Setting IsActive on a dialog that is already open is not a transition, so UpdateView
        // does not disable the mouse a second time.
        IsActive = true;

        string headerText = LocalizationManager.GetLocalizedString(headerTextTag);
        _headerText.text = headerText;

        // set instructions text
        string instText = LocalizationManager.GetLocalizedString(bodyTextTag);
        _bodyText.text = instText;

        // A new dialog replaces any pending handlers without running them.
        _confirmHandler = confirmCallback;
        _cancelHandler = cancelCallback;

        // Check to see if buttons will be active
        _confirmButton.gameObject.SetActive(_confirmHandler != null);
        _cancelButton.gameObject.SetActive(_cancelHandler != null);
        // Check to see if close button will be active.
        _closeButton.gameObject.SetActive(allowClose);

        // set button text
        string confirmText = LocalizationManager.GetLocalizedString(confirmButtonTextTag);
        _confirmButtonText.text = confirmText;
        string cancelText = LocalizationManager.GetLocalizedString(cancelButtonTextTag);
        _cancelButtonText.text = cancelText;

        // Puts the popup in front of its sibling UI.
        transform.SetAsLastSibling();
    }

    protected override void UpdateView(bool wasActive, bool isActive)
    {
        base.UpdateView(wasActive, isActive);

        // Only real transitions move the counter, so each open is matched by exactly one release
        // when the dialog hides.
        if (isActive && !wasActive)
        {
            MouseController.DisableMouse++;
        }
        else if (!isActive && wasActive)
        {
            MouseController.DisableMouse--;
        }
    }


    /// <summary>
    /// Used when confirm button is selected.
    /// </summary>
    public void HandleConfirmButtonClick()
    {
        // use confirm callback if exists
        if (_confirmHandler != null)
        {
            // The callback runs while the dialog is still active.
            _confirmHandler();
        }
        _confirmHandler = null;

        // hide dialog
        IsActive = false;
    }

    /// <summary>
    /// Used when Cancel Button is selected.
    /// </summary>
    public void HandleCancelButtonClick()
    {
        // use cancel callback if exists
        if (_cancelHandler != null)
        {
            _cancelHandler();
        }

        // hide dialog
        IsActive = false;

        _cancelHandler = null;
    }


    /// <summary>
    /// used when close button is selected.
    /// </summary>
    public void HandleCloseButtonClick()
    {
        // Neither callback runs, and the handlers stay set until the next OpenDialog replaces
        // them.
        IsActive = false;
    }
}
