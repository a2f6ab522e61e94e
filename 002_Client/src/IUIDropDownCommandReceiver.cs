/// <summary>
/// Anything that can hand out a drop-down command.
/// </summary>
public interface IUIDropDownCommandReceiver
{
    UIDropDownCommand Command();
}
