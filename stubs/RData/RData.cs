// Stand-in for the RData telemetry SDK (namespace RData): the base classes its generated event and context classes
// derive from. Nothing in the game sends events, so they only hold their data.
namespace RData
{
	public abstract class RDataBaseContext
	{
		public abstract int ContextDataVersion { get; }
		public RDataBaseContext Parent { get; protected set; }
	}

	public abstract class RDataContext<TData> : RDataBaseContext where TData : new()
	{
		public TData Data { get; private set; }
		protected RDataContext() : this(new TData()) { }
		protected RDataContext(TData data, RDataBaseContext parentContext = null) { Data = data; Parent = parentContext; }
	}

	public abstract class RDataEvent<TData>
	{
		public abstract int EventDataVersion { get; }
		public TData Data { get; private set; }
		public RDataBaseContext Context { get; private set; }
		protected RDataEvent(TData data, RDataBaseContext context) { Data = data; Context = context; }
	}
}
