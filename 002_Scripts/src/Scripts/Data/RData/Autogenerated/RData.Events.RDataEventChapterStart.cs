/*
 * Event at data version 1 whose data object holds the starting chapter's name, handed to the base
 * together with the given context.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventChapterStart : RDataEvent<RDataEventChapterStart.EventChapterStartData> {
		public override int EventDataVersion { get { return 1; } }

		public RDataEventChapterStart(string chapterName, RDataBaseContext gameObjectContext) : base(new EventChapterStartData()
		{ ChapterName = chapterName}, gameObjectContext) { }

		public class EventChapterStartData {
			public string ChapterName;
		}
	}
}
