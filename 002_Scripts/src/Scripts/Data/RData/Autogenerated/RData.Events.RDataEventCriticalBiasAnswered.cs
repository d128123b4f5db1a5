/*
 * Event at data version 1 whose data object records two names side by side, the critical bias and
 * the bias of the player's choice, and passes them with the given context.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventCriticalBiasAnswered : RDataEvent<RDataEventCriticalBiasAnswered.EventCriticalBiasEventAnsweredData> {
		public override int EventDataVersion { get { return 1; } }

		public RDataEventCriticalBiasAnswered(string criticalBiasName, string playerChoiceBiasName, RDataBaseContext gameObjectContext) : base(new EventCriticalBiasEventAnsweredData()
		{ CriticalBiasName = criticalBiasName, PlayerChoiceBiasName = playerChoiceBiasName}, gameObjectContext) { }

		public class EventCriticalBiasEventAnsweredData {
			public string CriticalBiasName;
			public string PlayerChoiceBiasName;
		}
	}
}
