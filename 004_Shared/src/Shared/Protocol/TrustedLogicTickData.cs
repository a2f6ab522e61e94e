using Shared.Battle;
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class TrustedLogicTickData : IDataStruct
	{
		public LogicMessage[] messages;

		public TrustedLogicTickData()
		{
		}

		public TrustedLogicTickData(LogicMessage[] messages)
		{
			this.messages = messages;
		}

		public bool Serialize(IBinarySerializer saver)
		{
			saver.Add(ref messages);
			return true;
		}
	}
}
