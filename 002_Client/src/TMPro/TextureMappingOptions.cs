/*
 * Texture mapping scope: per character, line or paragraph, or matching aspect ratio.
 */
namespace TMPro
{
    public enum TextureMappingOptions { Character, Line, Paragraph, MatchAspect }
}
