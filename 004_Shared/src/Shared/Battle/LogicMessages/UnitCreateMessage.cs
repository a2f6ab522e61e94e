/*
 * Announces a new unit. After the id and creation time from EntityCreateMessage, it carries the
 * player role, unit class, description and skin ids, ability set, active runes, equipment levels
 * and a summoner's power id. Construct fills a pooled instance, and Serialize appends these fields
 * in declaration order. The unit class passes through an int holding its byte value and is rebuilt
 * afterwards.
 */
using Shared.CommonData;
using static Shared.Battle.Common;

using Shared.Pool;
using Shared.BinarySerializer;


namespace Shared.Battle.LogicMessages
{
    public sealed class UnitCreateMessage : EntityCreateMessage, IUnitDataProviderStatic
    {
        private BattleTopology.PlayerRole mRole;
        private UnitClassValue mUnitClassType;
        private short mDescriptionId;
        private short mSkinId;
        private AbilitySetData mAbilities;
        private byte[] mActiveRunes;
        private byte[] mEquipLevels;
        private short mSummonersPowerId;

        public UnitCreateMessage()
        {
        }

        public static UnitCreateMessage Construct(ID<IEntity> id, Time creationTime, BattleTopology.PlayerRole role, UnitClassValue unitClassType, short descriptionId, short skinId, IAbilitySetData abilities, byte[] runes, byte[] equipLevels, short summonersPowerId)
        {
            var result = ObjectPool<UnitCreateMessage>.Allocate();
            result.mId = id;
            result.mCreateionTime = creationTime;
            result.mRole = role;
            result.mUnitClassType = unitClassType;
            result.mDescriptionId = descriptionId;
            result.mSkinId = skinId;
            // The interface argument is cast to the concrete AbilitySetData, so any other
            // implementation throws InvalidCastException; null passes through.
            result.mAbilities = (AbilitySetData)abilities;
            // Both arrays are kept by reference, not copied.
            result.mActiveRunes = runes;
            result.mEquipLevels = equipLevels;
            result.mSummonersPowerId = summonersPowerId;

            return result;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            base.Serialize(saver);
            // Only the low byte of the class value is kept and carried in an int, so class values
            // must fit in 0..255.
            int unitClassType = (byte)mUnitClassType.Value;
            saver.Add(ref mRole);
            saver.Add(ref unitClassType);
            saver.Add(ref mDescriptionId);
            saver.Add(ref mSkinId);
            saver.Add(ref mAbilities);
            saver.Add(ref mActiveRunes);
            saver.Add(ref mEquipLevels);
            saver.Add(ref mSummonersPowerId);
            // Runs after all reads, so a reader stores the decoded class; on write, it recreates
            // the same value from the byte.
            mUnitClassType = new UnitClassValue((UnitClassType)(byte)unitClassType);
            return true;
        }

        public BattleTopology.PlayerRole Role
        {
            get { return mRole; }
        }

        public UnitClassValue ClassType
        {
            get { return mUnitClassType; }
        }

        public short DescriptionId
        {
            get { return mDescriptionId; }
        }

        public short SkinId
        {
            get { return mSkinId; }
        }

        public IAbilitySetData Abilities
        {
            // Exposed through the interface although a concrete AbilitySetData is stored.
            get { return mAbilities; }
        }

        public byte[] ActiveRunes
        {
            get { return mActiveRunes; }
        }

        public byte[] EquipLevels { get { return mEquipLevels; } }

        public short SummonersPowerId
        {
            get { return mSummonersPowerId; }
        }
    }
}
