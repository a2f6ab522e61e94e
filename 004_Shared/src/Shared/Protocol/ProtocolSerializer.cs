/*
 * One protocol model to bytes and back, through the calling thread's protocol writer and reader.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public static class ProtocolSerializer
	{
		public static byte[] toArray<T>(ref T data) where T : IDataStruct
		{
			var writer = Writers.getWriter();
			writer.Add(ref data);
			using (var bytes = writer.GetByteData())
				return bytes.DataCopy();
		}

		/// <summary>
		/// The model read from the bytes, or default when they do not hold one.
		/// </summary>
		public static T fromArray<T>(byte[] data) where T : IDataStruct
		{
			var reader = ProtocolReader.ThreadInstance(ByteArray.AssumeControl(data));
			T result = default(T);
			bool read = reader.Add(ref result);
			reader.Reset();
			return read ? result : default(T);
		}
	}
}
