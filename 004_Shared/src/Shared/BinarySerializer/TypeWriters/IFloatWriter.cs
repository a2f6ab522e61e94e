/*
 * Writes a float into buffer starting at startPos and returns an int.
 */
namespace Shared.BinarySerializer.TypeWriters {
	internal interface IFloatWriter {
		int write(byte[] buffer, int startPos, float value);
	}
}
