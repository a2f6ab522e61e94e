/*
 * Splits a short through the union and stores byte0, byte1 from startPos in that order, returning
 * startPos plus 2.
 */
namespace Shared.BinarySerializer.TypeWriters
{
	internal class ShortWriter_01: IShortWriter
	{
	    public int write(byte[] buffer, int startPos, short value)
		{
			ManagedUnions2 unions = new ManagedUnions2();

			unions.shortValue = value;
			buffer[startPos++] = unions.byte0;
			buffer[startPos++] = unions.byte1;
			return startPos;
		}
	}
}
