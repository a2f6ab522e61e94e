/*
 * Splits a char through the union and stores byte0 then byte1 at startPos, returning startPos plus
 * two.
 */
namespace Shared.BinarySerializer.TypeWriters
{
	internal class CharWriter_01: ICharWriter
	{
	    public int write(byte[] buffer, int startPos, char value)
		{
			ManagedUnions2 unions64 = new ManagedUnions2();

			unions64.charValue = value;
			buffer[startPos++] = unions64.byte0;
			buffer[startPos++] = unions64.byte1;
			return startPos;
		}
	}
}
