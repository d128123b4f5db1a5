// The missing half of the vendored messenger script (MessengerBlind.cs), written from its callers there:
// the one listener table that Messenger<T>, Messenger<T,U> and Messenger<T,U,V> share, and the checks they call.
// It is compiled into the game because it uses the game's MessengerMode.
using System;
using System.Collections.Generic;

static internal class MessengerInternal
{
	public static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	// Messages such as "LevelLoadActions" are broadcast in scenes where nothing listens for them.
	public static readonly MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

	// Messenger<...>.AddListener combines with eventTable[eventType], so the entry must exist first.
	public static void OnListenerAdding(string eventType, Delegate listener)
	{
		Delegate current;
		if (!eventTable.TryGetValue(eventType, out current))
		{
			eventTable[eventType] = null;
		}
		else if (current != null && current.GetType() != listener.GetType())
		{
			throw new ListenerException("Listener for '" + eventType + "' is a " + listener.GetType().Name + ", the others are " + current.GetType().Name);
		}
	}

	public static void OnListenerRemoving(string eventType, Delegate listener)
	{
		Delegate current = eventTable[eventType];
		if (current == null)
		{
			throw new ListenerException("No listener left to remove for '" + eventType + "'");
		}
		if (current.GetType() != listener.GetType())
		{
			throw new ListenerException("Removing a " + listener.GetType().Name + " from '" + eventType + "', whose listeners are " + current.GetType().Name);
		}
	}

	public static void OnListenerRemoved(string eventType)
	{
		if (eventTable[eventType] == null)
		{
			eventTable.Remove(eventType);
		}
	}

	public static void OnBroadcasting(string eventType, MessengerMode mode)
	{
		if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
		{
			throw new BroadcastException("'" + eventType + "' was broadcast with no listener");
		}
	}

	public static BroadcastException CreateBroadcastSignatureException(string eventType)
	{
		return new BroadcastException("'" + eventType + "' was broadcast with arguments its listeners do not take");
	}

	public class BroadcastException : Exception
	{
		public BroadcastException(string message) : base(message) { }
	}

	public class ListenerException : Exception
	{
		public ListenerException(string message) : base(message) { }
	}
}
