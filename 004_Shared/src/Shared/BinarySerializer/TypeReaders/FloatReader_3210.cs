/*
 * Reads the four bytes at bufferPos into byte3 down to byte0, returns them as a float and advances
 * bufferPos by four.
 */
namespace Shared.BinarySerializer.TypeReaders
{
	internal class FloatReader_3210: IFloatReader
	{
	    public float read(byte[] buffer, ref int bufferPos)
		{
			ManagedUnions4 unions32;
			unions32.intValue = 0;
			unions32.uintValue = 0;
			unions32.floatValue = 0;

			unions32.byte3 = buffer[bufferPos++];
			unions32.byte2 = buffer[bufferPos++];
			unions32.byte1 = buffer[bufferPos++];
			unions32.byte0 = buffer[bufferPos++];
			return unions32.floatValue;
		}
	}
}
