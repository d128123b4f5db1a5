using BriveNex.UI;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI Controller for Notifications, handles initial display, transitions to other places, and pass back the queue.
/// </summary>
public class InGameNotificationUIController : UIController
{
    [SerializeField] // Location for the top left notification to go
    private Transform _upperLeft = null;
    [SerializeField] // Location for the top Middle notification to go
    private Transform _upperMiddle = null;
    [SerializeField] // Location for the top Right notification to go
    private Transform _upperRight = null;
    [SerializeField] // Location that holds notification which arent being displayed at the moment
    private Transform _pool = null;

    private Queue<Notification> _queue;

    private Queue<NotificationPosition> _notificationPositionQueue;

    // The current notification that is being displayed.
    private Notification _notification;
    private static InGameNotificationUIController _instance;
    public static InGameNotificationUIController Instance => _instance;

    // Setups notification queue, and other needed bits.
    public override void Init(UIManager manager, UICanvas canvas)
    {
        base.Init(manager, canvas);
        // Instance stays null until Init runs, and the last controller to run Init replaces any
        // earlier one.
        _instance = this;
        _queue = new Queue<Notification>();
        _notificationPositionQueue = new Queue<NotificationPosition>();
    }

    /// <summary>
    /// Takes in a text and position wanted, and sets it up in the system for display.
    /// </summary>
    /// <param name="text"></param>
    /// <param name="position"></param>
    public void DisplayNotification(string text, NotificationPosition position)
    {
        // Queued notifications stay under the pool until shown, so the first _queue.Count children
        // are taken and index _queue.Count is the next free one. For example, with 3 pooled
        // children and 2 queued, child 2 is used. Once every pooled child is queued, the request
        // is dropped.
        var notificationInstance = _queue.Count < _pool.transform.childCount ? _pool.transform.GetChild(_queue.Count) : null;
        if (notificationInstance != null)// if a pooled notification exists
        {
            var notification = notificationInstance.gameObject.GetComponent<Notification>();
            notification.SetText(text);

            // A position outside these three enqueues nothing, though the text was already set.
            switch (position)
            {
                case NotificationPosition.TOP_LEFT:
                    _queue.Enqueue(notification);
                    // Both queues are always enqueued together so a dequeued position belongs to
                    // the dequeued notification.
                    _notificationPositionQueue.Enqueue(position);

                    break;
                case NotificationPosition.TOP_MIDDLE:
                    _queue.Enqueue(notification);
                    _notificationPositionQueue.Enqueue(position);
                    break;
                case NotificationPosition.TOP_RIGHT:
                    _queue.Enqueue(notification);
                    _notificationPositionQueue.Enqueue(position);
                    break;
            }

            //This if is only satisfied if _notification is null
            if (_notification == null)
            {
                // the tricky part. Right now its starting to deque immediatly after setting up vars otherwise nothing will happen
                _notification = _queue.Dequeue();

                // Only one notification shows at a time. Queued ones wait until the current one
                // comes back through ReturnNotification.
                switch (_notificationPositionQueue.Dequeue())
                {
                    case NotificationPosition.TOP_LEFT:
                        // worldPositionStays is false so the notification takes its layout from
                        // the anchor, not its old place in the pool.
                        _notification.transform.SetParent(_upperLeft, false);
                        break;
                    case NotificationPosition.TOP_MIDDLE:
                        _notification.transform.SetParent(_upperMiddle, false);
                        // The music call fires when a middle notification is shown, not when it is
                        // queued.
                        MusicManager.ObjectiveFinished();
                        break;
                    case NotificationPosition.TOP_RIGHT:
                        _notification.transform.SetParent(_upperRight, false);
                        break;
                }

                _notification.transform.SetAsLastSibling();

                _notification.DisplayNotification();
            }
        }
    }



    /// <summary>
    /// Used when the notifications are done displaying, and needed to be passed back to the pool, and if applicaple
    /// then move the next notification if the one that said it was finished was the one that is currently displaying.
    /// </summary>
    /// <param name="notification">the noification that is being returned.</param>
    public void ReturnNotification(Notification notification)
    {
        // Sending it to the end of the pool keeps the queued notifications at the front indices
        // DisplayNotification relies on.
        notification.transform.SetParent(_pool, false);
        notification.transform.SetAsLastSibling();

        // Returning a notification that is not the current one only pools it, and the current
        // display carries on.
        if (notification == _notification)
        {
            _notification = null;
            if (_queue.Count != 0)
            {
                _notification = _queue.Dequeue();

                // These steps match the display steps in DisplayNotification, so a change to one
                // needs the same change in the other.
                switch (_notificationPositionQueue.Dequeue())
                {
                    case NotificationPosition.TOP_LEFT:
                        _notification.transform.SetParent(_upperLeft, false);
                        break;
                    case NotificationPosition.TOP_MIDDLE:
                        _notification.transform.SetParent(_upperMiddle, false);
                        MusicManager.ObjectiveFinished();
                        break;
                    case NotificationPosition.TOP_RIGHT:
                        _notification.transform.SetParent(_upperRight, false);
                        break;
                }

                _notification.transform.SetAsLastSibling();

                _notification.DisplayNotification();
            }
        }
    }

}
