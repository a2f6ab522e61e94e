/*
 * The command of a drop-down view, as IUIDropDownCommandReceiver names it;
 * nothing raises or reads one, so it has no members.
 */
using System;

[Serializable]
public class UIDropDownCommand
{
}
