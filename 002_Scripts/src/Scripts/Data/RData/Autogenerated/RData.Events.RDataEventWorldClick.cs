/*
 * Event at data version 1 that stores a click position as three separate floats, X, Y and Z,
 * rather than a vector, and passes them with the given context.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventWorldClick : RDataEvent<RDataEventWorldClick.EventWorldClickData> {
		public override int EventDataVersion { get { return 1; } }

		public RDataEventWorldClick(float clickPositionX, float clickPositionY, float clickPositionZ, RDataBaseContext gameObjectContext) : base(new EventWorldClickData()
		{ ClickPositionX = clickPositionX, ClickPositionY = clickPositionY, ClickPositionZ = clickPositionZ}, gameObjectContext) { }

		public class EventWorldClickData {
			public float ClickPositionX;
			public float ClickPositionY;
			public float ClickPositionZ;
		}
	}
}
