/*
 * Reads an int from buffer at bufferPos; the ref lets it move bufferPos.
 */
namespace Shared.BinarySerializer.TypeReaders {
	internal interface IIntReader {
		int read(byte[] buffer, ref int bufferPos);
	}
}
