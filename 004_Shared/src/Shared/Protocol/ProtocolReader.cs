/*
 * Returns the shared DataReaderSingleton reader for ModelFactory, reset to the given bytes and
 * offset (0 by default). Each call resets that same reader, which also moves any reader obtained
 * earlier.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public static class ProtocolReader
	{
		//РЕКОМЕНДУЕТСЯ ВСЕГДА ИСПОЛЬЗОВАТЬ ЭТОТ ПРОПЕРТИ
		public static DataReader ThreadInstance(ByteArray data)
		{
			DataReader reader = DataReaderSingleton<ModelFactory>.Instance;

			reader.Reset(data, 0);
			return reader;
		}

		public static DataReader ThreadInstance(ByteArray data, int offset)
		{
			DataReader reader = DataReaderSingleton<ModelFactory>.Instance;

			reader.Reset(data, offset);
			return reader;
		}
	}
}
