/*
 * One objective row. SetText treats its argument as a localization tag and displays the looked-up
 * string, and Toggle sets the checkbox.
 */
using BriveNex.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveElement : MonoBehaviour
{
	#region Private
	[SerializeField]
	private Toggle _toggle;
	[SerializeField]
	private TextMeshProUGUI _objectiveText;
	#endregion
	#region API
	public void SetText(string tag)
	{
		string localizedString = LocalizationManager.GetLocalizedString(tag);
		_objectiveText.text = localizedString;
	}
	public void Toggle(bool enabled)
	{
		_toggle.isOn = enabled;
	}
	#endregion
}
