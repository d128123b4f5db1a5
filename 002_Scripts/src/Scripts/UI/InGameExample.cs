/*
 * Holds a text label and lets callers set its description.
 */
using TMPro;
using UnityEngine;

public class InGameExample : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI _description;

    public void SetDescription(string text)
    {
        _description.text = text;
    }
}
