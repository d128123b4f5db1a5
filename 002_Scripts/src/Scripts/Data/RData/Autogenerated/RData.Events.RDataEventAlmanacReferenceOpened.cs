/*
 * Event at data version 1 that puts the bias type name for the opened reference into its data
 * object and passes it with the given context.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventAlmanacReferenceOpened : RDataEvent<RDataEventAlmanacReferenceOpened.EventAlmanacReferenceOpenedData> {
		public override int EventDataVersion { get { return 1; } }

		public RDataEventAlmanacReferenceOpened(string biasTypeName, RDataBaseContext gameObjectContext) : base(new EventAlmanacReferenceOpenedData()
		{ BiasTypeName = biasTypeName}, gameObjectContext) { }

		public class EventAlmanacReferenceOpenedData {
			public string BiasTypeName;
		}
	}
}
