/*
 * Reads a float from buffer at bufferPos; the ref lets it move bufferPos.
 */
namespace Shared.BinarySerializer.TypeReaders {
	internal interface IFloatReader {
		float read(byte[] buffer, ref int bufferPos);
	}
}
