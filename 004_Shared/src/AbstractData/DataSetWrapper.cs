/*
 * DataSet base holding a payload that only the subclass constructor sets.
 */
namespace AbstractData
{
    public abstract class DataSetWrapper<TData> : DataSet
    {
        protected DataSetWrapper(TData coreData)
        {
            CoreData = coreData;
        }

        public TData CoreData { get; private set; }
    }
}
