/*
 * Writes a long into buffer starting at startPos and returns an int.
 */
namespace Shared.BinarySerializer.TypeWriters {
	internal interface ILongWriter {
		int write(byte[] buffer, int startPos, long value);
	}
}
