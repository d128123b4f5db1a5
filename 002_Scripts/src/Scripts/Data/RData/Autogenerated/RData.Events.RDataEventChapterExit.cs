/*
 * Event at data version 1 whose data object holds the name of the chapter being exited, passed to
 * the base with the given context.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventChapterExit : RDataEvent<RDataEventChapterExit.EventChapterExitData> {
		public override int EventDataVersion { get { return 1; } }

		public RDataEventChapterExit(string chapterName, RDataBaseContext gameObjectContext) : base(new EventChapterExitData()
		{ ChapterName = chapterName}, gameObjectContext) { }

		public class EventChapterExitData {
			public string ChapterName;
		}
	}
}
