/*
 * Checks the static Messenger hub, which is keyed by event name: a listener hears broadcasts until
 * it is removed, and each event name is bound to a single callback signature.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	public class MessengerTests
	{
		[Fact]
		public void BroadcastReachesListenersUntilTheyAreRemoved()
		{
			var heard = new List<string>();
			Callback<string> listener = s => heard.Add(s);
			Messenger<string>.AddListener("TestEvent", listener);
			Messenger<string>.Broadcast("TestEvent", "first");
			Messenger<string>.RemoveListener("TestEvent", listener);
			Messenger<string>.Broadcast("TestEvent", "second");
			Assert.Equal(new[] { "first" }, heard);
		}

		[Fact]
		public void NoListenerIsFineByDefaultButASecondSignatureIsRefused()
		{
			// By default, broadcasting or removing with no listener passes silently. Only
			// REQUIRE_LISTENER makes an empty broadcast throw.
			Messenger<string>.Broadcast("NobodyListens", "x");
			Messenger<string>.RemoveListener("NobodyListens", s => { });
			Assert.ThrowsAny<Exception>(() => Messenger<string>.Broadcast("NobodyListens", "x", MessengerMode.REQUIRE_LISTENER));

			Callback<string> listener = s => { };
			Messenger<string>.AddListener("Typed", listener);
			try
			{
				Assert.ThrowsAny<Exception>(() => Messenger<int>.AddListener("Typed", i => { }));
				Assert.ThrowsAny<Exception>(() => Messenger<int>.Broadcast("Typed", 1));
			}
			finally { Messenger<string>.RemoveListener("Typed", listener); }
		}
	}
}
