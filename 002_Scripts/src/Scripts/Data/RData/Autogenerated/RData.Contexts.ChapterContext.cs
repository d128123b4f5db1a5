/*
 * Wraps a ChapterContextData holding one chapter name as an RDataContext at data version 1,
 * optionally under a parent context.
 */
using RData.Events;

namespace RData.Contexts {
	public class ChapterContext : RDataContext<ChapterContext.ChapterContextData> {
		public override int ContextDataVersion { get { return 1; } }

		public ChapterContext(ChapterContextData data, RDataBaseContext parentContext = null) : base(data, parentContext) { }

		public class ChapterContextData {
			public string chapterName = default;
		}
	}
}
