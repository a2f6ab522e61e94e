namespace Client.Collections
{
    /// <summary>
    /// Implement this for fast indexing inside <see cref="UpdateableEnumerable{T}"/> class
    /// </summary>    
    public interface GetKey<T>
    {
        /// <summary>
        /// Key used to index this item inside UpdateableEnumerable.
        /// </summary>
        T Key { get; }
    }
}
