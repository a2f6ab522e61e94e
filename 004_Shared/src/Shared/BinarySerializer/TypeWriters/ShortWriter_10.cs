/*
 * Splits a short through the union and stores byte1, byte0 from startPos in that order, returning
 * startPos plus 2.
 */
namespace Shared.BinarySerializer.TypeWriters
{
	internal class ShortWriter_10: IShortWriter
	{
	    public int write(byte[] buffer, int startPos, short value)
		{
			ManagedUnions2 unions = new ManagedUnions2();

			unions.shortValue = value;
			buffer[startPos++] = unions.byte1;
			buffer[startPos++] = unions.byte0;
			return startPos;
		}
	}
}
