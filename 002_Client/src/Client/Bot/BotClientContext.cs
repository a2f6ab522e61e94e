/*
 * Bundles what a scripted bot command needs about one account: its player id, metagame connection,
 * the session id from guest creation as AccountKey, the shared task queue and variable store, game
 * descriptions and startup settings. Setters are protected, so only subclasses can change values
 * after construction.
 */
using Shared.CommonData;
using Meta.Client.Network;

namespace Client.Bot
{
	public class BotClientContext
	{
		public BotClientContext(long playerId, IMetaNetwork meta, string accountKey
			, IBotTaskQueue taskQueue, IContextVariables vars
			, Descriptions desc
			, IStartupData data)
		{
			this.PlayerID = playerId;
			this.Meta = meta;
			this.AccountKey = accountKey;
			this.TaskQueue = taskQueue;
			this.Descriptions = desc;
			this.Vars = vars;
			this.StartupData = data;
		}

		public long PlayerID { get; protected set; }
		public IMetaNetwork Meta { get; protected set; }
		public string AccountKey { get; protected set; }
		public IBotTaskQueue TaskQueue { get; protected set; }
		public IContextVariables Vars { get; protected set; }
		public Descriptions Descriptions { get; protected set; }
		public IStartupData StartupData { get; protected set; }
	}
}
