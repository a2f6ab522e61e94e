using Shared.CommonData;

namespace Client.UI
{
    public interface IBattleItemsDescriptionsProvider
    {
        IBattleItemsDescriptions BattleItemsDescriptions { get; }
    }
}
