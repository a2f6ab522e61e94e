/*
 * Tag value kinds whose values are powers of two, so they can be combined bitwise.
 */
namespace TMPro
{
    public enum TagType
    {
        None = 0,
        NumericalValue = 1,
        StringValue = 2,
        ColorValue = 4
    }
}
