/*
 * Inflates chunks through one long-lived deflate stream that writes into a memory buffer. Each
 * call copies the output into an array from BytesPool and then empties the buffer for the next
 * call.
 */
using System.IO;

using Ionic.Zlib;

using Shared.Pool;

namespace Shared.Protocol
{
	public class ZLibDecompressor
	{
		private MemoryStream mUnpackedStream;
		private DeflateStream mDecompressor;

		public ZLibDecompressor()
		{
			mUnpackedStream = new MemoryStream();
			mDecompressor = new DeflateStream(mUnpackedStream, CompressionMode.Decompress);
		}

		/// <summary>
		/// Drops the output length, so the caller cannot tell how much of the returned array is
		/// data.
		/// </summary>
		public byte[] Unpack(byte[] data, int offset, int count)
		{
			int length;
			return Unpack(data, offset, count, out length);
		}

		/// <summary>
		/// As Unpack, telling how many of the returned pooled array's bytes are the data.
		/// </summary>
		public byte[] Unpack(byte[] data, int offset, int count, out int length)
		{
			mDecompressor.Write(data, offset, count);
			mDecompressor.Flush();

			length = (int)mUnpackedStream.Length;
			// AllocateNoLess may return an array longer than the output. length is read before
			// this, and the position is rewound so Read copies from the start.
			var outData = BytesPool.AllocateNoLess((int)mUnpackedStream.Length);
			mUnpackedStream.Position = 0;
			mUnpackedStream.Read(outData, 0, (int)mUnpackedStream.Length);
			mUnpackedStream.SetLength(0);

			return outData;
		}
	}
}
