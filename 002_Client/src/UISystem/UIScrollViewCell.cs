/*
 * One cell of a scroll view (UIDynamicScrollView): a view the scroll makes from its template and
 * fills through its data source, shown and hidden with the scroll.
 */
namespace UISystem
{
    public class UIScrollViewCell : View
    {
    }
}
