/*
 * Request to set a skin for a hero by description ids; Serialize sends the hero id before the skin
 * id.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    /// <summary>
    /// Сообщение и обработчик установки скина для скина (пока что) юнита в детабе "Герои"
    /// </summary>

    public class SetSkinRequest : IDataStruct
    {
        public short HeroDescriptionId;
        public short SkinDescriptionId;


        public SetSkinRequest() { }
        public SetSkinRequest(short heroId, short skinId)
        {
            HeroDescriptionId = heroId;
            SkinDescriptionId = skinId;
        }

        public bool Validate()
        {
            // Unlike SetHeroRequest, zero is accepted for both ids; only negative values fail.
            return HeroDescriptionId >= 0 && SkinDescriptionId >= 0;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref HeroDescriptionId);
            dst.Add(ref SkinDescriptionId);

            return true;
        }
    }
}
