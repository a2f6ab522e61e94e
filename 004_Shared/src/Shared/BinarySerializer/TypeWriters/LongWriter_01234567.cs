/*
 * Splits a long through the union and stores byte0, byte1, byte2, byte3, byte4, byte5, byte6, byte7 from startPos in that order, returning
 * startPos plus 8.
 */
namespace Shared.BinarySerializer.TypeWriters
{
	internal class LongWriter_01234567: ILongWriter
	{
	    public int write(byte[] buffer, int startPos, long value)
		{
			ManagedUnions8 unions = new ManagedUnions8();

			unions.longValue = value;
			buffer[startPos++] = unions.byte0;
			buffer[startPos++] = unions.byte1;
			buffer[startPos++] = unions.byte2;
			buffer[startPos++] = unions.byte3;
			buffer[startPos++] = unions.byte4;
			buffer[startPos++] = unions.byte5;
			buffer[startPos++] = unions.byte6;
			buffer[startPos++] = unions.byte7;
			return startPos;
		}
	}
}
