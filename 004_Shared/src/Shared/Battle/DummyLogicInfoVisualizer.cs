/*
 * A no-op logic presenter that serves as its own proxy target, ignores add, update and remove
 * calls, and reports itself as disabled.
 */
namespace Shared.Battle
{
  public class DummyLogicInfoVisualizer : ILogicInfoPresenter, ILogicInfoPresenterProxy
  {
    ILogicInfoPresenter ILogicInfoPresenterProxy.Presenter { get { return this; } }

    void ILogicInfoPresenter.AddLogicVisualizer(ILogicInfo logic) { }
    void ILogicInfoPresenter.UpdateLogicVisualizer(ILogicInfoUpdate update) { }
    void ILogicInfoPresenter.RemoveLogicVisualizer(ID<ILogicInfo> id) { }

    public bool IsEnabled { get { return false; } }
  }
}
