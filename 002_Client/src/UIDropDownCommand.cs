/*
 * The command of a drop-down view, as IUIDropDownCommandReceiver names it (no file of the first commit holds it);
 * nothing raises or reads one yet, so it has no members.
 */
using System;

[Serializable]
public class UIDropDownCommand
{
}
