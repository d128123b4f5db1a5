using BriveNex.UI;
using UnityEngine;
using UnityEngine.UI;

public class InGameHUDUIController : UIController
{
    [SerializeField]
    private Button _goalsButton = null;

    [SerializeField]
    private Button _almanacButton = null;

    [SerializeField]
    private Button _optionsButton = null;

    private static InGameHUDUIController _instance;

    public static InGameHUDUIController Instance => _instance;

    public override void Init(UIManager manager, UICanvas canvas)
    {
        base.Init(manager, canvas);
        _instance = this;
    }

    public  void OnGoalsSelected()
    {
        // Get the InGame Goals Controller and Check its isActive state
        var goalsController = Canvas.GetController<InGameGoalsUIController>();
        var goalsWindowOpen = goalsController.IsActive;

        CloseHUDWindows();

        // Toggle goals about to be shown.
        if (!goalsWindowOpen)
        {
            goalsController.IsActive = true;
        }
    }

    public void OnAlmanacSelected()
    {
        // Get the In Game Almanac list Controller and Check its isActive state
        var almanacListController = Canvas.GetController<AlmanacListUIController>();
        var almanacListOpen = almanacListController.IsActive;

        CloseHUDWindows();

        // Toggle almanac list about to be shown.
        if (!almanacListOpen)
        {
            almanacListController.IsActive = true;
        }
    }

    public void OnOptionsSelected()
    {
        // Get the In Game Options Controller and Check its isActive state
        var inGameOptionsListController = Canvas.GetController<InGameOptionsUIController>();
        var inGameOptionsOpen = inGameOptionsListController.IsActive;

        CloseHUDWindows();

        // Toggle options about to be shown.
        if (!inGameOptionsOpen)
        {
            inGameOptionsListController.IsActive = true;
        }
    }

    private void CloseHUDWindows()
    {
        Canvas.HideController<InGameGoalsUIController>();
        Canvas.HideController<AlmanacListUIController>();
        Canvas.HideController<InGameOptionsUIController>();
    }

    public void ToggleMenusInteractable(bool enabled)
    {
        _goalsButton.interactable = enabled;
        _almanacButton.interactable = enabled;
    }

    public void ToggleMenusVisible(bool enabled, bool affectOptions = true)
    {
        _goalsButton.gameObject.SetActive(enabled);
        _almanacButton.gameObject.SetActive(enabled);
        if (affectOptions)
        {
            _optionsButton.gameObject.SetActive(enabled);
        }
    }
}
