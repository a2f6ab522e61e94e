/*
 * One hero's state as the client holds it: level, equipment levels, experience with the bounds of
 * the current level, ownership, free rotation, time and use limits, rune sets and skins. Rune sets
 * can be fetched by id, by index, or as the one selected for a battle type, and a selected spark
 * is also looked up per battle type. Each Update overload applies one kind of change (protocol
 * hero, skins, rune set, selected rune set, use count, skin use count or rotation flag) and
 * returns a bool.
 */
using System.Collections.Generic;
using Shared.Protocol;
using Shared.Battle;
using Shared.Battle.BattleEffects;
using Shared.Battle.BattleEffects.PassiveEffect.EffectImpls;
using Shared.CommonData;
using Shared.Meta;
using Shared.Meta.Heroes;

namespace Client.CoreLoop
{
    public interface IHeroData
    {
        short HeroID { get; }
        short HeroLevel { get; }
        IEnumerable<byte> EquipmentLevels { get; }
        int Experience { get; }
        int ExperienceStartLevel { get; }
        int ExperienceEndLevel { get; }
        int ActiveUntil { get; }
        int UseCountLeft { get; }
        bool IsOwned { get; }
        bool IsInFreeRotation { get; }
        IEnumerable<IHeroRuneSetData> RuneSets { get; }
        IEnumerable<IHeroSkinData> Skins { get; }
        short SelectedSkinID { get; }

        IHeroRuneSetData GetRuneSetByID(short runeSetID);
        IHeroRuneSetData GetRuneSetByIndex(int index);
        IHeroRuneSetData GetSelectedRuneSet(BattleType type);
        IHeroSkinData GetSkinByID(short skinID);

        short GetSelectedSpark(BattleType type);

        bool Update(Shared.Protocol.PlayerContext.Hero initialData);
        bool Update(Shared.Protocol.PlayerContext.HeroSkins heroSkins);
        bool Update(Shared.Protocol.PlayerContext.HeroRuneSet runeSets);
        bool Update(Shared.Protocol.PlayerContext.HeroSelectedRuneSet selectedRuneSet);
        bool Update(int useCountLeft);
        bool Update(short skinId, int useCountLeft);
        bool Update(bool isInFreeRotation);

        /// <summary>
        /// Takes the hero's unit description as a parameter rather than reading it from this data.
        /// </summary>
        short[] GetAvailableRunes(UnitDescription heroDescription);
    }
}
