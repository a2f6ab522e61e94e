/*
 * The command of a slider view, as its receiver interface names it;
 * nothing raises or reads one, so it has no members.
 */
using System;

namespace UISystem
{
    [Serializable]
    public class UISliderCommand
    {
    }
}
