/*
 * Splits a float through the union and stores byte0, byte1, byte2, byte3 from startPos in that order, returning
 * startPos plus 4.
 */
namespace Shared.BinarySerializer.TypeWriters
{
	internal class FloatWriter_0123: IFloatWriter
	{
	    public int write(byte[] buffer, int startPos, float value)
		{
			ManagedUnions4 unions = new ManagedUnions4();

			unions.floatValue = value;
			buffer[startPos++] = unions.byte0;
			buffer[startPos++] = unions.byte1;
			buffer[startPos++] = unions.byte2;
			buffer[startPos++] = unions.byte3;
			return startPos;
		}
	}
}
