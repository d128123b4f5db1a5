/*
 * Event at data version 1 that stores the selected bias type name in its data object and hands it
 * to the base with the given context.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventAlmanacBiasSelected : RDataEvent<RDataEventAlmanacBiasSelected.EventAlmanacBiasSelectedData> {
		public override int EventDataVersion { get { return 1; } }

		public RDataEventAlmanacBiasSelected(string biasTypeName, RDataBaseContext gameObjectContext) : base(new EventAlmanacBiasSelectedData()
		{ BiasTypeName = biasTypeName}, gameObjectContext) { }

		public class EventAlmanacBiasSelectedData {
			public string BiasTypeName;
		}
	}
}
