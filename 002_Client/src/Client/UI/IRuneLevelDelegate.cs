/*
 * Receives the tapped rune button itself rather than an Id.
 */
using Client.UI.PRITANOR.Buttons;

namespace Client.UI
{
    public interface IRuneLevelDelegate
    {
        void OnRuneButtonTapped(PRITANORButton button);
    }
}
