/*
 * Reads a char from buffer at bufferPos; the ref lets it move bufferPos.
 */
namespace Shared.BinarySerializer.TypeReaders {
	internal interface ICharReader {
		char read(byte[] buffer, ref int bufferPos);
	}
}
