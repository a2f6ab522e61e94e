/*
 * Keeps one DataReader per singleton instance supplied by ThreadSingleton, built from a Factory,
 * and resets that reader on dispose.
 */
namespace Shared.BinarySerializer
{
    public class DataReaderSingleton<Factory> : ThreadSingleton<DataReaderSingleton<Factory>>
        where Factory : IDataStructFactory, new()
    {
        readonly DataReader mReader;

        public DataReaderSingleton()
        {
            // For a struct Factory the default value is non-null and is used directly; for a class
            // it is null, so a new instance is made.
            var creator = default(Factory) != null ? default(Factory) : new Factory();
            mReader = new DataReader(creator);
        }

        public static DataReader Instance { get { return ThreadSingleton<DataReaderSingleton<Factory>>.Instance.mReader; } }

        protected override void Dispose()
        {
            mReader.Reset();
        }
    }
}
