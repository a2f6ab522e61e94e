/// <summary>
/// Handles save, discard and cancel clicks of a rune set confirmation, given the clicked view.
/// </summary>
public interface IRuneSetConfirmDelegate 
{
    void OnClickBtnSave(UISystem.View button);
    void OnClickBtnDiscard(UISystem.View button);
    void OnClickBtnCancel(UISystem.View button);
}
