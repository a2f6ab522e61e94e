/*
 * Base of a factory of static-data records: each factory type (T, the factory itself) has one
 * blob of records, set at start-up (ResourceSystem.ReloadBlobs) and replaced when the blobs are
 * loaded again; null until set.
 */
namespace Shared.Battle
{
	public abstract class StaticDataFactoryBase<T> where T : StaticDataFactoryBase<T>
	{
		private static BlobDataProvider sDataProvider;

		public static void SetDataProvider(BlobDataProvider dataProvider)
		{
			sDataProvider = dataProvider;
		}

		protected static BlobDataProvider DataProvider { get { return sDataProvider; } }
	}
}
