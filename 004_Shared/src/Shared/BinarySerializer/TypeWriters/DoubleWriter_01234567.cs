/*
 * Splits a double through the union and stores byte0 through byte7 from startPos, returning
 * startPos plus eight; the array must already hold those eight slots, or indexing throws.
 */
namespace Shared.BinarySerializer.TypeWriters
{
	internal class DoubleWriter_01234567: IDoubleWriter
	{
	    public int write(byte[] buffer, int startPos, double value)
		{
			ManagedUnions8 unions64 = new ManagedUnions8();

			unions64.doubleValue = value;
			buffer[startPos++] = unions64.byte0;
			buffer[startPos++] = unions64.byte1;
			buffer[startPos++] = unions64.byte2;
			buffer[startPos++] = unions64.byte3;
			buffer[startPos++] = unions64.byte4;
			buffer[startPos++] = unions64.byte5;
			buffer[startPos++] = unions64.byte6;
			buffer[startPos++] = unions64.byte7;
			return startPos;
		}
	}
}
