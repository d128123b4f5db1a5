using UnityEngine;
using System;
using Object=System.Object;
using System.Collections.Generic;

/// <summary>
///     Messenger<T>, sets up a Messenger that passes in one argument on broadcast.
public static class Messenger<T> {
	//Message handlers that should never be destroyed on scene load
		private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

	/// <summary>
	///     AddListener registers a delegate for a message which has 1 argument
	///     when the message is broadcast, observers will execute it
	/// </summary>
	public static void AddListener(string eventType, Callback<T> handler) {
		// Log all calls
		MessengerInternal.OnListenerAdding(eventType, handler);
		eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
	}

	/// <summary>
	///     RemoveListener removes (unregisters) a delegate for a message
	///     this should be used when an observer is destroyed
	/// </summary>
	public static void RemoveListener(string eventType, Callback<T> handler ) {
		if (!eventTable.ContainsKey(eventType)) {
			return;
		}
		// Log all calls
		MessengerInternal.OnListenerRemoving(eventType, handler);

		eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
	}

	/// <summary>
	///     Invokes the callback associated with eventType. Must use MarkAsPermanent if broadcasts cross scene changes.
	///     <para />
	///     <param name="eventType">Event type.</param>
	/// </summary>
	public static void Broadcast(string eventType, T arg1) { Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE); }

	/// <summary>
	///     Invokes the callback associated with eventType. Can cross scenes, but must be wary of callback references to things
	///     that are destroyed.
	///     <para />
	///     The MessengerMode.REQUIRE_LISTENER mode will throw an exception if no receiver is found
	/// </summary>
	public static void Broadcast(string eventType, T arg1, MessengerMode mode) {
		MessengerInternal.OnBroadcasting(eventType, mode);
		Delegate d;
			if (eventTable.TryGetValue(eventType, out d)) {
				var callback = d as Callback<T>;
				if (callback != null) {
					callback(arg1);
				} else {
					throw MessengerInternal.CreateBroadcastSignatureException(eventType);
				}
			}
	}
}

/// <summary>
///     Messenger<T,U>, sets up a Messenger that passes in two arguments on broadcast.
public static class Messenger<T, U> {
	//Message handlers that should never be destroyed on scene load
		private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

	/// <summary>
	///     AddListener registers a delegate for a message which has 2 arguments
	///     when the message is broadcast, observers will execute it
	/// </summary>
	public static void AddListener(string eventType, Callback<T, U> handler) {
		// Log all calls
		MessengerInternal.OnListenerAdding(eventType, handler);
		eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
	}

	/// <summary>
	///     RemoveListener removes (unregisters) a delegate for a message
	///     this should be used when an observer is destroyed
	/// </summary>
	public static void RemoveListener(string eventType, Callback<T, U> handler ) {
		if (!eventTable.ContainsKey(eventType)) {
			return;
		}
		// Log all calls
		MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
	}

	/// <summary>
	///     Invokes the callback associated with eventType. Must use MarkAsPermanent if broadcasts cross scene changes.
	///     <para />
	///     <param name="eventType">Event type.</param>
	/// </summary>
	public static void Broadcast(string eventType, T arg1, U arg2) { Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE); }

	/// <summary>
	///     Invokes the callback associated with eventType. Can cross scenes, but must be wary of callback references to things
	///     that are destroyed.
	///     <para />
	///     The MessengerMode.REQUIRE_LISTENER mode will throw an exception if no receiver is found
	/// </summary>
	public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode) {
		MessengerInternal.OnBroadcasting(eventType, mode);
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d)) {
			var callback = d as Callback<T, U>;
			if (callback != null) {
				callback(arg1, arg2);
			} else {
				throw MessengerInternal.CreateBroadcastSignatureException(eventType);
			}
		}
	}
}

/// <summary>
///     Messenger<T,U,V>, sets up a Messenger that passes in three arguments on broadcast.
public static class Messenger<T, U, V> {
	//Message handlers that should never be destroyed on scene load
		private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

	/// <summary>
	///     AddListener registers a delegate for a message which has 3 arguments
	///     when the message is broadcast, observers will execute it
	/// </summary>
	public static void AddListener(string eventType, Callback<T, U, V> handler) {
		// Log all calls
		MessengerInternal.OnListenerAdding(eventType, handler);
		eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] + handler;
	}

	/// <summary>
	///     RemoveListener removes (unregisters) a delegate for a message
	///     this should be used when an observer is destroyed
	/// </summary>
	public static void RemoveListener(string eventType, Callback<T, U, V> handler ) {
		if (!eventTable.ContainsKey(eventType)) {
			return;
		}
		// Log all calls
		MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] - handler;

        MessengerInternal.OnListenerRemoved(eventType);
	}

	/// <summary>
	///     Invokes the callback associated with eventType. Must use MarkAsPermanent if broadcasts cross scene changes.
	///     <para />
	///     <param name="eventType">Event type.</param>
	/// </summary>
	public static void Broadcast(string eventType, T arg1, U arg2, V arg3) { Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE); }

	/// <summary>
	///     Invokes the callback associated with eventType. Can cross scenes, but must be wary of callback references to things
	///     that are destroyed.
	///     <para />
	///     The MessengerMode.REQUIRE_LISTENER mode will throw an exception if no receiver is found
	/// </summary>
	public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode) {
		MessengerInternal.OnBroadcasting(eventType, mode);
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d)) {
			var callback = d as Callback<T, U, V>;
			if (callback != null) {
				callback(arg1, arg2, arg3);
			} else {
				throw MessengerInternal.CreateBroadcastSignatureException(eventType);
			}
		}
	}
}
