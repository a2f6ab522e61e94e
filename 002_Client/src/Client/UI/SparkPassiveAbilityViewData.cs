/*
 * One passive ability line: its text key, the level needed and an unlocked flag.
 */
namespace Client.UI
{
    public struct SparkPassiveAbilityViewData
    {
        public string DescKey;
        public short UnlockLevel;
        public bool Unlocked;
    }
}
