/*
 * Reads a long from buffer at bufferPos; the ref lets it move bufferPos.
 */
namespace Shared.BinarySerializer.TypeReaders {
	internal interface ILongReader {
		long read(byte[] buffer, ref int bufferPos);
	}
}
