/*
 * Context at data version 1 whose data reads Application.platform as a string each time a
 * GameSessionContextData is constructed.
 */
using UnityEngine;    using RData.Events;

namespace RData.Contexts {
	public class GameSessionContext : RDataContext<GameSessionContext.GameSessionContextData> {
		public override int ContextDataVersion { get { return 1; } }

		public GameSessionContext() { }

		public class GameSessionContextData {
			public string platformName = Application.platform.ToString();
		}
	}
}
