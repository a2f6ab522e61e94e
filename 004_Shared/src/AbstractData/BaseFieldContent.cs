/*
 * What every field of a list or set has: a numeric id that its container gives it, unique within
 * that container, and a highlight flag that the editor UI sets to mark the field.
 */
namespace AbstractData
{
    public abstract class BaseFieldContent
    {
        public int FieldId { get; internal set; }

        public bool Highlited { get; set; }
    }
}
