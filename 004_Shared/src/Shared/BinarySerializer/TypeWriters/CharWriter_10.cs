/*
 * Stores the char's byte1 then byte0 at startPos, the order CharReader_10 reads back, and returns
 * startPos plus two.
 */
namespace Shared.BinarySerializer.TypeWriters
{
	internal class CharWriter_10: ICharWriter
	{
	    public int write(byte[] buffer, int startPos, char value)
		{
			ManagedUnions2 unions64 = new ManagedUnions2();

			unions64.charValue = value;
			buffer[startPos++] = unions64.byte1;
			buffer[startPos++] = unions64.byte0;
			return startPos;
		}
	}
}
