/*
 * Builds a char from the two bytes at bufferPos, the first into byte0 and the second into byte1,
 * and advances bufferPos by two.
 */
namespace Shared.BinarySerializer.TypeReaders
{
	internal class CharReader_01: ICharReader
	{
	
		public char read(byte[] buffer, ref int bufferPos)
		{
			ManagedUnions2 unions64;
			unions64.shortValue = 0;
			unions64.ushortValue = 0;
			unions64.charValue = (char)0;

			unions64.byte0 = buffer[bufferPos++];
			unions64.byte1 = buffer[bufferPos++];
			return unions64.charValue;
		}
	}
}
