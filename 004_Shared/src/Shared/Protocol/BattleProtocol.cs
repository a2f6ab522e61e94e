/*
 * How battle messages go over the wire: a MessageWrapper written by the protocol writer, deflated
 * when the side compresses (the battle server's messages are, the client's are not). The
 * compressor and decompressor keep one deflate stream each for the whole connection, so one of
 * each belongs to each connection, in the order the messages travel.
 */
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Protocol
{
	public static class BattleProtocol
	{
		public sealed class Serializer
		{
			private readonly Compressor mCompressor;

			public Serializer(bool compress)
			{
				mCompressor = compress ? new Compressor() : null;
			}

			/// <summary>
			/// The message's bytes; the caller disposes them.
			/// </summary>
			public ByteArray ToArray(IDataStruct message)
			{
				var writer = Writers.getWriter();
				writer.Add(ref message);
				var data = writer.GetByteData();
				if (mCompressor == null)
					return data;
				using (data)
					return ByteArray.AssumeControl(mCompressor.Compress(data.DataCopy()));
			}
		}

		public sealed class Deserializer
		{
			private readonly Decompressor mDecompressor;

			public Deserializer(bool compressed)
			{
				mDecompressor = compressed ? new Decompressor(false) : null;
			}

			/// <summary>
			/// The message held by the bytes, or null when they hold none.
			/// </summary>
			public T FromArray<T>(byte[] data) where T : class, IDataStruct
			{
				if (mDecompressor != null)
					data = mDecompressor.Decompress(data);
				var reader = ProtocolReader.ThreadInstance(ByteArray.AssumeControl(data));
				T message;
				FromArray(reader, out message);
				reader.Reset();
				return message;
			}

			/// <summary>
			/// Reads the message from a reader set on plain (inflated) bytes.
			/// </summary>
			public bool FromArray<T>(DataReader reader, out T message) where T : class, IDataStruct
			{
				message = null;
				if (reader.Add(ref message))
					return message != null;
				message = null;
				return false;
			}
		}

		public sealed class Compressor
		{
			private readonly ZLibCompressor mCompressor = new ZLibCompressor();

			public byte[] Compress(byte[] data)
			{
				return mCompressor.Pack(data);
			}
		}

		public sealed class Decompressor
		{
			private readonly ZLibDecompressor mDecompressor = new ZLibDecompressor();
			private readonly bool mPooled;

			/// <summary>
			/// With pooled, Decompress gives a pooled array that may be longer than the data.
			/// </summary>
			public Decompressor(bool pooled)
			{
				mPooled = pooled;
			}

			public byte[] Decompress(byte[] data)
			{
				int length;
				var unpacked = mDecompressor.Unpack(data, 0, data.Length, out length);
				if (mPooled)
					return unpacked;
				var result = new byte[length];
				System.Buffer.BlockCopy(unpacked, 0, result, 0, length);
				BytesPool.Free(ref unpacked);
				return result;
			}
		}
	}
}
