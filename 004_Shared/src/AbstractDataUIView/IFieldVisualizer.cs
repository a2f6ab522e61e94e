/*
 * How the editor UI should show a field: whether it can be edited, whether it is shown at all, and
 * a free tag naming the way to draw it. FieldViewParams is the form that can be set.
 */
namespace AbstractDataUIView
{
    public interface IFieldVisualizer
    {
        bool IsEditable { get; }
        bool IsVisible { get; }
        string Tag { get; }
    }
}
