/*
 * Writes 2D and 3D vectors into a named StorageFolder as float items keyed "X", "Y" and "Z", and
 * reads them back. Each Deserialize overload without a default forwards to the one with a default
 * and passes the zero vector, so a null folder yields zero. The key strings in the Serialize and
 * Deserialize methods must stay identical, or a round trip will not restore the same values.
 */
namespace Shared
{
	public static class SerializationUtils
	{
		public static StorageFolder SerializeVector3(string name, global::Geom3d.Vector3 value)
		{
			StorageFolder storageFolder = new StorageFolder(name);
			storageFolder.AddItem(new StorageFloat("X", value.x));
			storageFolder.AddItem(new StorageFloat("Y", value.y));
			storageFolder.AddItem(new StorageFloat("Z", value.z));
			return storageFolder;
		}

		public static global::Geom3d.Vector3 DeserializeVector3(StorageFolder folder)
		{
			return SerializationUtils.DeserializeVector3(folder, global::Geom3d.Vector3.zero);
		}

		/// <summary>
		/// A null folder returns defValue untouched. A non-null folder is always read item by item,
		/// and defValue is then ignored.
		/// </summary>
		public static global::Geom3d.Vector3 DeserializeVector3(StorageFolder folder, global::Geom3d.Vector3 defValue)
		{
			if (folder == null)
			{
				return defValue;
			}
			return new global::Geom3d.Vector3(folder.GetItemAsFloat("X"), folder.GetItemAsFloat("Y"), folder.GetItemAsFloat("Z"));
		}

		public static StorageFolder SerializeVector(string name, global::Geom2d.Vector value)
		{
			StorageFolder storageFolder = new StorageFolder(name);
			storageFolder.AddItem(new StorageFloat("X", value.x));
			storageFolder.AddItem(new StorageFloat("Y", value.y));
			return storageFolder;
		}

		public static global::Geom2d.Vector DeserializeVector(StorageFolder folder)
		{
			return SerializationUtils.DeserializeVector(folder, global::Geom2d.Vector.Zero);
		}

		public static global::Geom2d.Vector DeserializeVector(StorageFolder folder, global::Geom2d.Vector defValue)
		{
			if (folder == null)
			{
				return defValue;
			}
			return new global::Geom2d.Vector(folder.GetItemAsFloat("X"), folder.GetItemAsFloat("Y"));
		}
	}
}
