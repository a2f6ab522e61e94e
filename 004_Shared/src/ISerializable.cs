/// <summary>
/// Contract for objects that load themselves from and save themselves to a StorageFolder.
/// </summary>
public interface ISerializable
{
	void Deserialize(StorageFolder from);
	void Serialize(StorageFolder to);
}
