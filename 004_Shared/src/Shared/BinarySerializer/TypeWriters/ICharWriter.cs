/*
 * Writes a char into buffer starting at startPos and returns an int.
 */
namespace Shared.BinarySerializer.TypeWriters {
	internal interface ICharWriter {
		int write(byte[] buffer, int startPos, char value);
	}
}
