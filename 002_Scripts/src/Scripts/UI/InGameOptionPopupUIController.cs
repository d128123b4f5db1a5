/*
 * Shows a popup for an interactable item with one button for each option whose display check
 * passes, then runs the chosen option's action and closes. OpenDialog fills in the header, the
 * buttons and the option list. UpdateView clears that list and raises the mouse-disable counter
 * when the popup opens, and on close it lowers the counter and resets
 * InteractableItem.PopupWindowOpen.
 */
using BriveNex.UI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public struct InteractableItemOption
{
    public string m_buttonText;
    public Action m_buttonAction;
    public Func<bool> DisplayOption;

    public bool CanDisplayOption()
    {
        // A null DisplayOption means the option is always shown.
        if (DisplayOption != null)
            return DisplayOption();
        else
            return true;
    }

    public void ExecuteOptionAction()
    {
        // A null action means a click on this option only closes the popup.
        if (m_buttonAction != null)
            m_buttonAction();
    }
}

/// <summary>
/// Control for the full item view option (Pop up window for In Game Objects)
/// </summary>
public class InGameOptionPopupUIController : UIController
{
    [SerializeField]
    private TextMeshProUGUI _headerText = null;

    [SerializeField]
    private Button[] _optionButtons = null;

    [SerializeField]
    private TextMeshProUGUI[] _optionText = null;
    
    [SerializeField]
    private Button _closeButton = null;

    private List<InteractableItemOption> _itemOptions;

    private static InGameOptionPopupUIController _instance;

    public static InGameOptionPopupUIController Instnace { get { return _instance; } }


    public override void Init(UIManager manager, UICanvas canvas)
    {
        base.Init(manager, canvas);        
        _instance = this;
        _itemOptions = new List<InteractableItemOption>();
        _closeButton.onClick.AddListener(HandleCloseButtonClick);        
    }

    public void OpenDialog(InteractableItem interactableItem, bool allowClose = true)
    {
        // The popup is activated before the list is filled because UpdateView clears _itemOptions
        // when the view turns active.
        IsActive = true;

        _headerText.text = interactableItem.m_interactableItemName;

        foreach(var button in _optionButtons)
        {
            button.gameObject.SetActive(false);
        }
          
        // i counts only the options that are shown, so button i matches _itemOptions[i]. With
        // options A (hidden), B and C, buttons 0 and 1 show B and C, and OnButtonClicked(1) runs
        // C.
        int i = 0;
        foreach(var option in interactableItem.m_interactableItemOptions)
        {
            if (option.CanDisplayOption())
            {
                _optionText[i].text = option.m_buttonText;
                _optionButtons[i].gameObject.SetActive(true);
                _itemOptions.Add(option);
                i++;
            }
        }
                

        // Check to see if close button will be active.
        _closeButton.gameObject.SetActive(allowClose);
        
        // Making it the last sibling draws the popup above the other UI under the same parent.
        transform.SetAsLastSibling();
    }

    protected override void UpdateView(bool wasActive, bool isActive)
    {
        base.UpdateView(wasActive, isActive);

        if (isActive && !wasActive)
        {
            MouseController.DisableMouse++;
            _itemOptions.Clear();
        }
        else if (!isActive && wasActive)
        {
            MouseController.DisableMouse--;
            InteractableItem.PopupWindowOpen = false;
        }
    }

    /// <summary>
    /// used when close button is selected.
    /// </summary>
    public void HandleCloseButtonClick()
    {
        IsActive = false;
    }

    public void OnButtonClicked(int index)
    {
        // An index with no stored option does nothing and leaves the popup open.
        if(index < _itemOptions.Count)
        {
            _itemOptions[index].ExecuteOptionAction();
            IsActive = false;
        }
    }
}
