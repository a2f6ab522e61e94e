using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Protocol
{
	/// <summary>
	/// Класс для получения размера сериализованного упаковщиком объекта.
	/// </summary>
	public class ProtocolDummyWriter : DummyWriter
	{
		public ProtocolDummyWriter() : base(true)
		{
		}
	}
}
