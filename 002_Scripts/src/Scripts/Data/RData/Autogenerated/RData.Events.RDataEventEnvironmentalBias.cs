/*
 * Event at data version 1 whose data object holds a single environmental bias name, handed to the
 * base together with the given context.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventEnvironmentalBias : RDataEvent<RDataEventEnvironmentalBias.EventEnvironmentalBiasData> {
		public override int EventDataVersion { get { return 1; } }

		public RDataEventEnvironmentalBias(string environmentalBiasName, RDataBaseContext gameObjectContext) : base(new EventEnvironmentalBiasData()
		{ EnvironmentalBiasName = environmentalBiasName}, gameObjectContext) { }

		public class EventEnvironmentalBiasData {
			public string EnvironmentalBiasName;
		}
	}
}
