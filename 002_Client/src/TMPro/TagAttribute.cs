namespace TMPro
{
    /// <summary>
    /// Structure used to store information about each XML tag.
    /// </summary>
    public struct TagAttribute
    {
        /// <summary>
        /// The tag is located by a start index and length in the source text; the hash lets it be
        /// compared.
        /// </summary>
        public int startIndex;
        public int length;
        public int hashCode;
    }
}
