namespace TMPro
{
    /// <summary>
    /// Structure which contains information about each sprite contained within a sprite asset.
    /// </summary>
    public struct TMP_SpriteInfo
    {
        /// <summary>
        /// The id of the sprite asset if this character represents a sprite.
        /// </summary>
        public int spriteIndex;

        /// <summary>
        /// The index of the character
        /// </summary>
        public int characterIndex;

        /// <summary>
        /// The index of the first vertex for this character in the vertex array of the text object.
        /// </summary>
        public int vertexIndex;
    }
}
