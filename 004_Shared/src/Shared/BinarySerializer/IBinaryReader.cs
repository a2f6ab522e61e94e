/*
 * Marks a serializer that reads: its Add methods fill the values passed to them.
 */
namespace Shared.BinarySerializer
{
	public interface IBinaryReader
	{
	}
}
