/*
 * Bundles six buff flags in a value type. Or merges another set into this one, ToExtraDataString
 * lists some of them as text, and Serialize writes all six in declaration order.
 */
using Shared.BinarySerializer;
using System.Text;

namespace Shared.Protocol.Rewards
{
    public struct ConsumableBuffInfo
    {
        public bool IsHardBuff;
        public bool IsSoftBuff;
        public bool IsUncomBuff;
        public bool IsRareBuff;
        public bool IsAccountExpBuff;
        public bool IsHeroExpBuff;

        /// <summary>
        /// A flag becomes true if it is true on either side and never goes back to false. The
        /// argument is passed by ref but left unchanged. As a struct method, it changes the
        /// instance it is called on, so calling it on a copy leaves the original as it was.
        /// </summary>
        public void Or(ref ConsumableBuffInfo consumableBuffInfo)
        {
            IsHardBuff |= consumableBuffInfo.IsHardBuff;
            IsSoftBuff |= consumableBuffInfo.IsSoftBuff;
            IsUncomBuff |= consumableBuffInfo.IsUncomBuff;
            IsRareBuff |= consumableBuffInfo.IsRareBuff;
            IsAccountExpBuff |= consumableBuffInfo.IsAccountExpBuff;
            IsHeroExpBuff |= consumableBuffInfo.IsHeroExpBuff;
        }

        /// <summary>
        /// Only IsHardBuff, IsSoftBuff, IsUncomBuff and IsRareBuff appear. With IsHardBuff and
        /// IsRareBuff set the result is "IsHardBuff;IsRareBuff;", and with none of the four set it
        /// is an empty string.
        /// </summary>
        public string ToExtraDataString()
        {
            var sb = new StringBuilder();
            if (IsHardBuff)
                sb.Append("IsHardBuff;");
            if (IsSoftBuff)
                sb.Append("IsSoftBuff;");
            if (IsUncomBuff)
                sb.Append("IsUncomBuff;");
            if (IsRareBuff)
                sb.Append("IsRareBuff;");

            return sb.ToString();
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref IsHardBuff);
            dst.Add(ref IsSoftBuff);
            dst.Add(ref IsUncomBuff);
            dst.Add(ref IsRareBuff);
            dst.Add(ref IsAccountExpBuff);
            dst.Add(ref IsHeroExpBuff);
            return true;
        }
    }
}
