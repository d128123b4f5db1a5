/*
 * Icon entry in a list that reports its own index through a callback when it becomes selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Item element for halfview list
/// </summary>
public class ItemIconElement : MonoBehaviour
{
    [SerializeField]
    private Image _icon = null;
    
    private int m_index;
    
    private Action<int> m_selectedCallback;

    public void Initialize(int index, Action<int> selectedCallback)
    {
        m_index = index;
        m_selectedCallback = selectedCallback;
    }

    public void SetImage(Sprite iconImage)
    {
        _icon.sprite = iconImage;
    }
    
    public void OnSelectionChanged(bool selected)
    {
        // Deselection and a missing callback are ignored, so only a newly selected entry reports
        // its index.
        if (selected && m_selectedCallback != null)
        {
            m_selectedCallback(m_index);
        }
    }
}
