namespace TMPro
{
    /// <summary>
    /// Options which define the types of text elements supported by the text processing engine.
    /// </summary>
    public enum TMP_TextElementType { Character, Sprite }
}
