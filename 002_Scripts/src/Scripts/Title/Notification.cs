/*
 * Shows an on-screen notification. The caller sets its text, DisplayNotification fires the fade-in
 * trigger, and an animation event calls OnNotificationEnded, which hands this instance back to its
 * notification controller.
 */
using TMPro;
using UnityEngine;

public class Notification : MonoBehaviour
{
	#region Private
	[SerializeField]
	private InGameNotificationUIController _notificationController;
	[SerializeField]
	private Animator _animator;
	[SerializeField]
	private TextMeshProUGUI _text;
	#endregion
	#region Constants
	/// <summary>
	/// Must match trigger parameter names in the Animator.
	/// </summary>
	private const string FADE_IN_ANIM_TAG = "Fade_In";
	private const string FADE_OUT_ANIM_TAG = "Fade_Out";
	#endregion
	#region API
	public void SetText(string text)
	{
		_text.text = text;
	}
	public void DisplayNotification()
	{
		_animator.SetTrigger(FADE_IN_ANIM_TAG);
	}
	/// <summary>
	/// Called via animation event, when the ended animation has completed.
	/// </summary>
	public void OnNotificationEnded()
	{
		_notificationController.ReturnNotification(this);
	}
	#endregion
}
