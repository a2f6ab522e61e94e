/*
 * Marks a serializer that writes: its Add methods store the values passed to them.
 */
namespace Shared.BinarySerializer
{
	public interface IBinaryWriter
	{
	}
}
