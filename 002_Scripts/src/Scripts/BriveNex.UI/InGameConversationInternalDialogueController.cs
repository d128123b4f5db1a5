/*
 * Shows an array of text lines one at a time in a panel and moves to the next line on each Next
 * button click. After the last line it runs the caller's callback and hides itself. While the
 * panel is visible, it raises the shared mouse-disable counter and makes the HUD menus
 * non-interactable; both are undone when it hides. Init sets the static instance, so Instnace
 * returns null until Init has run.
 */
using BriveNex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InGameConversationInternalDialogueController : UIController
{
    [SerializeField]
    TextMeshProUGUI _dialog;
    [SerializeField]
    Button _nextButton;

    static InGameConversationInternalDialogueController _instance;
    public static InGameConversationInternalDialogueController Instnace {
        get { return _instance; }
    }

    System.Action _callback;
    string[] _dialogLines;
    int _dialogIndex;

    public override void Init(UIManager manager, UICanvas canvas)
    {
        base.Init(manager, canvas);
        _instance = this;
        _nextButton.onClick.AddListener(OnNextButtonClicked);
    }

    protected override void UpdateView(bool wasActive, bool isActive)
    {
        base.UpdateView(wasActive, isActive);

        if (isActive && !wasActive)
        {
            // DisableMouse is a counter, so this increment is matched by the decrement below; both
            // run only on a real change of visibility, which keeps the count balanced.
            MouseController.DisableMouse += 1;
            _uiCanvas.GetController<InGameHUDUIController>().ToggleMenusInteractable(false);
        }
        else if (!isActive && wasActive)
        {
            MouseController.DisableMouse -= 1;
            _uiCanvas.GetController<InGameHUDUIController>().ToggleMenusInteractable(true);
        }
    }

    public void OpenDialog(string[] lines, System.Action callback)
    {
        _dialogIndex = 0;
        _dialogLines = lines;
        // lines needs at least one entry, because index 0 is read here.
        _dialog.text = _dialogLines[_dialogIndex];
        _callback = callback;
        IsActive = true;
    }

    public void Close()
    {
        IsActive = false;
    }

    void OnNextButtonClicked()
    {
        _dialogIndex++;
        // With 3 lines, the third click moves the index to 3, which equals Length, so the panel
        // finishes instead of showing text.
        if(_dialogIndex >= _dialogLines.Length)
        {
            if(_callback != null)
            {
                // The callback runs before Close, so it runs while the panel is still active.
                _callback();
            }

            Close();
            return;
        }

        _dialog.text = _dialogLines[_dialogIndex];
    }
}
