namespace TMPro
{
    /// <summary>
    /// Page bounds are held as character indices together with vertical extents.
    /// </summary>
    public struct TMP_PageInfo
    {
        /// <summary>
        /// The index of the first character of the page.
        /// </summary>
        public int firstCharacterIndex;

        /// <summary>
        /// The index of the last character of the page.
        /// </summary>
        public int lastCharacterIndex;

        /// <summary>
        /// The position of the highest character on the page.
        /// </summary>
        public float ascender;

        /// <summary>
        /// The position of the baseline for the line of text featuring the character with the lowest descender on the page. 
        /// </summary>
        public float baseLine;

        /// <summary>
        /// The position of the lowest character on the page.
        /// </summary>
        public float descender;
    }
}
