/*
 * A product the game sells for real money: its store id, how the store treats it (consumed,
 * kept, renewed) and the group of the shop it belongs to.
 */
namespace Shared.CommonData
{
    public enum PurchaseProductTypes
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProductGroup
    {
        Default
    }

    public interface IPurchaseProductData
    {
        string ProductId { get; }
        PurchaseProductTypes Type { get; }
        PurchaseProductGroup Group { get; }
    }
}
