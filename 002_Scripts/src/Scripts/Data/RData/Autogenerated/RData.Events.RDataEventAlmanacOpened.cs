/*
 * Event at data version 1 with an empty data object, so it records only the context passed to the
 * base.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventAlmanacOpened : RDataEvent<RDataEventAlmanacOpened.EventAlmanacOpenedData> {
		public override int EventDataVersion { get { return 1; } }

		public RDataEventAlmanacOpened(RDataBaseContext gameObjectContext) : base(new EventAlmanacOpenedData()
		{ }, gameObjectContext) { }

		public class EventAlmanacOpenedData {
		}
	}
}
