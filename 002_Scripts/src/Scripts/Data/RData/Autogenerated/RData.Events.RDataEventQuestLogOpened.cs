/*
 * Event at data version 1 with an empty data object, so it records only the context passed to the
 * base.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventQuestLogOpened : RDataEvent<RDataEventQuestLogOpened.EventQuestLogOpenedData> {
		public override int EventDataVersion { get { return 1; } }

		public RDataEventQuestLogOpened(RDataBaseContext gameObjectContext) : base(new EventQuestLogOpenedData()
		{ }, gameObjectContext) { }

		public class EventQuestLogOpenedData {
		}
	}
}
