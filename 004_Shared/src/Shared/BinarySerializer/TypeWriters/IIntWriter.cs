/*
 * Writes an int into buffer starting at startPos and returns an int.
 */
namespace Shared.BinarySerializer.TypeWriters {
	internal interface IIntWriter {
		int write(byte[] buffer, int startPos, int value);
	}
}
