/*
 * Compresses byte arrays through one long-lived deflate stream that writes into a memory buffer.
 */
using System.IO;

using Ionic.Zlib;

namespace Shared.Protocol
{
	public class ZLibCompressor
	{
		private System.IO.MemoryStream  mPackedStream;
		private DeflateStream           mCompressor;

		public ZLibCompressor()
		{
			mPackedStream = new System.IO.MemoryStream();
			mCompressor = new DeflateStream(mPackedStream, CompressionMode.Compress, CompressionLevel.BestCompression, true);
			mCompressor.FlushMode = FlushType.Full;
		}
		
		public byte[] Pack(byte[] data)
		{
			mCompressor.Write(data, 0, data.Length);
			// The full flush pushes this call's compressed bytes into the buffer. The buffer is
			// then copied and emptied, while the deflate stream keeps running across calls.
			mCompressor.Flush();

			byte[] result = mPackedStream.ToArray();
			mPackedStream.SetLength(0);

			return result;
		}
	}
}
