/*
 * Exposes one TData instance through the ThreadSingleton base. Value reads it from Instance, and
 * GetValue reads it from the instance that GetInstance returns for a given producer.
 */
namespace Shared
{
	public class StaticObjectInstance<TData> : ThreadSingleton<StaticObjectInstance<TData>>
		where TData : class, new()
	{
		readonly TData mValue;

		public StaticObjectInstance()
		{
			mValue = new TData();
		}
		
		public StaticObjectInstance(TData value)
		{
			mValue = value;
		}

		public static TData Value
		{
			get
			{
				return Instance.mValue;
			}
		}

		public static TData GetValue(IObjectProducer<StaticObjectInstance<TData>> producer)
		{
			// The producer overload lets a caller supply how the holder is built instead of
			// relying on the parameterless constructor.
			return GetInstance(producer).mValue;
		}

		protected override void Dispose()
		{
		}
	}
}
