/*
 * Reads a double from buffer at bufferPos; the ref lets it move bufferPos.
 */
namespace Shared.BinarySerializer.TypeReaders {
	internal interface IDoubleReader {
		double read(byte[] buffer, ref int bufferPos);
	}
}
