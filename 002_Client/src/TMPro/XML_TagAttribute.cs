namespace TMPro
{
    /// <summary>
    /// Structure used to store information about parameter values.
    /// </summary>
    public struct XML_TagAttribute
    {
        /// <summary>
        /// The value is given as a span of the text; its decimal index marks where a fractional
        /// part starts.
        /// </summary>
        public int nameHashCode;
        public int valueStartIndex;
        public int valueDecimalIndex;
        public int valueLength;
        public int valueHashCode;
    }
}
