/*
 * Contract for a component offered the back action, which answers with a bool.
 */
namespace UISystem
{
    public interface IBackActionHandler
    {
        bool HandleBackAction();
    }
}
