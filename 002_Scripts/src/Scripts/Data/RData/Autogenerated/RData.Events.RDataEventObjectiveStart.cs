/*
 * Event at data version 1 carrying an objective name and three visibility and requirement flags,
 * passed with the given context.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventObjectiveStart : RDataEvent<RDataEventObjectiveStart.EventObjectiveStartData> {
		public override int EventDataVersion { get { return 1; } }

		/// <summary>
		/// The parameter named platformName is what fills ObjectiveName.
		/// </summary>
		public RDataEventObjectiveStart(string platformName, bool isHidden, bool isRequired, bool isSecret, RDataBaseContext gameObjectContext) : base(new EventObjectiveStartData()
		{ ObjectiveName = platformName, IsHidden = isHidden, IsRequired = isRequired, IsSecret = isSecret}, gameObjectContext) { }

		public class EventObjectiveStartData {
			public string ObjectiveName;
			public bool IsHidden;
			public bool IsRequired;
			public bool IsSecret;
		}
	}
}
