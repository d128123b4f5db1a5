/*
 * Event at data version 1 whose data object holds the ending chapter's name, handed to the base
 * together with the given context.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventChapterEnd : RDataEvent<RDataEventChapterEnd.EventChapterEndData> {
		public override int EventDataVersion { get { return 1; } }

		public RDataEventChapterEnd(string chapterName, RDataBaseContext gameObjectContext) : base(new EventChapterEndData()
		{ ChapterName = chapterName}, gameObjectContext) { }

		public class EventChapterEndData {
			public string ChapterName;
		}
	}
}
