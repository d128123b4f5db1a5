using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The itme element.
/// </summary>
public class ItemElement : MonoBehaviour
{
    /// <summary>
    /// The m_text field is for a text mesh pro object that shows the item name on the side of the element.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI m_textField = null;

    private int m_index;

    // The Callback for a new selected item.
    private Action<int> m_selectedCallback;

    /// <summary>
    /// The initialize method, sets the index of the item, and the callback for selection.
    /// </summary>
    /// <param name="index">index of the item, for referencing in the list</param>
    /// <param name="selectedCallback">the callback for a user selecting the item</param>
    public void Initialize(int index, Action<int> selectedCallback)
    {
        m_index = index;
        m_selectedCallback = selectedCallback;
    }

    public void SetText(string text)
    {
        m_textField.text = text;
    }

    /// <summary>
    /// Called when the button is clicked. 
    /// </summary>
    public void OnButtonClicked()
    {
        if (m_selectedCallback != null)
        {
            m_selectedCallback(m_index);
        }
    }
}
