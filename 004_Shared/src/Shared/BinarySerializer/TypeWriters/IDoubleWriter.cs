/*
 * Writes a double into buffer starting at startPos and returns an int.
 */
namespace Shared.BinarySerializer.TypeWriters {
	internal interface IDoubleWriter {
		int write(byte[] buffer, int startPos, double value);
	}
}
