/*
 * Tells the animated object's Notification component that its notification ended, the first time
 * the animator leaves this behaviour's state.
 */
using UnityEngine;

public class NotificationEndedAnimationBehaviour : StateMachineBehaviour
{
	private Notification _notification;

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Animation has transitioned out of the notification
		if (_notification == null)
		{
			_notification = animator.gameObject.GetComponent<Notification>();
			_notification.OnNotificationEnded();
		}
	}
}
