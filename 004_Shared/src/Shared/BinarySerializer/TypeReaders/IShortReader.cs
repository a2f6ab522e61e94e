/*
 * Reads a short from buffer at bufferPos; the ref lets it move bufferPos.
 */
namespace Shared.BinarySerializer.TypeReaders {
	internal interface IShortReader {
		short read(byte[] buffer, ref int bufferPos);
	}
}
