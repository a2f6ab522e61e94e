/*
 * Reads the four bytes at bufferPos into byte0 through byte3 in order, returns them as an int and
 * advances bufferPos by four.
 */
namespace Shared.BinarySerializer.TypeReaders
{
	internal class IntReader_0123: IIntReader
	{
	    public int read(byte[] buffer, ref int bufferPos)
		{
			ManagedUnions4 unions32;
			unions32.intValue = 0;
			unions32.uintValue = 0;
			unions32.floatValue = 0;

			unions32.byte0 = buffer[bufferPos++];
			unions32.byte1 = buffer[bufferPos++];
			unions32.byte2 = buffer[bufferPos++];
			unions32.byte3 = buffer[bufferPos++];
			return unions32.intValue;
		}
	}
}
