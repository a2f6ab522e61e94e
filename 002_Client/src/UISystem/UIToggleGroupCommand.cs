/*
 * The command of a toggle group view, as its receiver interface names it (no file of the first commit holds it);
 * nothing raises or reads one yet, so it has no members.
 */
using System;

namespace UISystem
{
    [Serializable]
    public class UIToggleGroupCommand
    {
    }
}
