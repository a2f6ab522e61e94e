/*
 * Splits an int through the union and stores byte3, byte2, byte1, byte0 from startPos in that order, returning
 * startPos plus 4.
 */
namespace Shared.BinarySerializer.TypeWriters
{
	internal class IntWriter_3210: IIntWriter
	{
	    public int write(byte[] buffer, int startPos, int value)
		{
			ManagedUnions4 unions = new ManagedUnions4();

			unions.intValue = value;
			buffer[startPos++] = unions.byte3;
			buffer[startPos++] = unions.byte2;
			buffer[startPos++] = unions.byte1;
			buffer[startPos++] = unions.byte0;
			return startPos;
		}
	}
}
