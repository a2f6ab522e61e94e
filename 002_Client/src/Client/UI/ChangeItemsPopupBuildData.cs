/*
 * Holds a snapshot of one hero's item build for an item-change popup: current and default item ids
 * and names, all read-only after construction.
 */
namespace Client.UI
{
    public struct ChangeItemsPopupBuildData
    {
        public readonly short HeroId;
        public readonly short BuildId;
        public readonly short[] ItemsIds;
        public readonly short[] DefaultItemsIds;
        public readonly string Name;
        public readonly string DefaultName;
        
        public ChangeItemsPopupBuildData(short heroId, short id, short[] items, short[] defaultItems, string name, string defName)
        {
            HeroId = heroId;
            BuildId = id;
            Name = name;
            DefaultName = defName;
            // Cloning means later edits to the caller's arrays never show up here; a null items or
            // defaultItems array throws here.
            ItemsIds = (short[])items.Clone();
            DefaultItemsIds = (short[])defaultItems.Clone();
        }
    }
}
