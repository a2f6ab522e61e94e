/*
 * Holds a player's owned artefacts and, for each hero, a ranked list of them that the constructor
 * computes once. GetRecommendedArtefacts uses the ranking to pick the two best usable artefacts of
 * a type. GetStarredArtefacts marks the top ones per type and caches that set per hero.
 * HeroArtefactActivated lowers or resets the use counters in the ranking, and those counters
 * decide what is recommended next. Items and rankings are written through IBinarySerializer and
 * can be carried as Base64 text; the starred cache is not part of that data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.BinarySerializer;
using SharedCode.Shared;

namespace Shared.Battle.Artefacts
{
    /// <summary>
    /// Данные об артефактах игрока
    /// </summary>
    public class PlayerArtefactsData : IDataStruct, IPlayerArtefactsData
    {
        /// <summary>
        /// Сами артефакты
        /// </summary>
        public Item[] Items;

        /// <summary>
        /// Рассчитанные артефакты для каждого героя
        /// </summary>
        private HeroRecommendedArtefacts[] HeroArtefacts;

        
        /// <summary>
        /// Filled by GetStarredArtefacts; it is not serialized and is not refreshed when the
        /// counters change.
        /// </summary>
        private Dictionary<short, HashSet<short>> _lazyHeroStarredArtefacts = new Dictionary<short, HashSet<short>>();
        
        public PlayerArtefactsData() { }

        /// <summary>
        /// Rankings are built only here, so a later change to Items does not recompute them.
        /// </summary>
        public PlayerArtefactsData(Item[] items, IEnumerable<CommonData.UnitDescription> heroes, CommonData.IArtefactsDescriptions allDesc)
        {
            Items = items;
            _calcHeroRecommendedArtefacts(heroes, allDesc);
        }

        #region IPlayerArtefactsData implementation

        IEnumerable<IPlayerArtefact> IPlayerArtefactsData.Artefacts
        {
            get { return Items; }
        }

        int IPlayerArtefactsData.ArtefactsCount
        {
            get
            {
                return Items.Length;
            }
        }

        IPlayerArtefact IPlayerArtefactsData.ArtefactAtIndex(int index)
        {
            return Items[index];
        }

        /// <summary>
        /// Returns the first item with a matching DescId, or null if there is none.
        /// </summary>
        IPlayerArtefact IPlayerArtefactsData.ArtefactByID(short id)
        {
            for (var i = 0; i < Items.Length; ++i)
            {
                var item = Items[i];
                if (item.DescId == id)
                    return item;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Get recommended artefact
        /// </summary>
        /// <param name="heroId">Id героя</param>
        private HeroRecommendedArtefacts _getHeroArtefactsRate(short heroId)
        {
            // Linear search that returns null when no rankings were built or the hero was skipped
            // during ranking.
            if (HeroArtefacts != null)
            {
                for (var i = 0; i < HeroArtefacts.Length; ++i)
                {
                    var item = HeroArtefacts[i];
                    if (item.HeroId == heroId)
                        return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Получить id 2х рекомендованных артефактов в бой при старте сессии
        /// </summary>
        /// <param name="heroId">Id героя</param>
        /// <param name="allDesc">Описание артефактов</param>
        /// <returns>null - нет такого артефакта</returns>
        public RecommendedArtefacts GetRecommendedArtefacts(short heroId, CommonData.ArtefactType type, CommonData.IArtefactsDescriptions allDesc)
        {
            // A hero with no ranking gets two nulls.
            var forHero = _getHeroArtefactsRate(heroId);

            var result = new RecommendedArtefacts(null, null);
            if (forHero != null)
            {
                // Keeps the hero's ranked order, filtered to the requested type, so all[0] and
                // all[1] are the two best entries.
                var all = new List<RecommendedArtefactItem>();
                var totalItems = forHero.Items.Length;
                if (totalItems > 0)
                {
                    for (var j = 0; j < totalItems; ++j)
                    {
                        var item = forHero.Items[j];
                        var artDesc = allDesc.GetDescription(item.DescId);
                        if (artDesc.Type == type)
                        {
                            all.Add(item);
                        }
                    }
                }

                // фильтр артефактов, которые мы уже наюзали
                for (var i = 0; i < forHero.Items.Length; ++i)
            {
                    // Each pass removes the entries of one DescId whose counter is 0. After the
                    // loop every entry with UseCount 0 is gone: the artefact that was taken, and
                    // shown ones whose counter ran out.
                    all.RemoveAll(x => x.DescId == forHero.Items[i].DescId && forHero.Items[i].UseCount == 0);
                }

                var actual = all.Count;
                IPlayerArtefact finalA1 = null;
                IPlayerArtefact finalA2 = null;
                // Maps the chosen DescIds back to the owned Item objects. With one candidate the
                // scan stops at its match; with two it goes through all items, and a DescId with
                // no matching item leaves its slot null.
                for (var i = 0; i < Items.Length; ++i)
                {
                    var item = Items[i];

                        if (actual >= 2)
                        {
                            if (item.DescId == all[0].DescId)
                            {
                                finalA1 = item;
                            }
                            else if (item.DescId == all[1].DescId)
                        {
                                finalA2 = item;
                            }
                        }
                        else
                            if (actual > 0)
                            {
                                if (item.DescId == all[0].DescId)
                                {
                                    finalA1 = item;
                                break;
                            }
                        }
                    }

                    result.Setup(finalA1, finalA2);
                }

            return result;
        }


        /// <summary>
        /// Adds DescIds of the given type in ranked order, stopping as soon as the number added
        /// reaches count. Entries without a description are passed over.
        /// </summary>
        private void _fillStarredAtefacts(HeroRecommendedArtefacts forHero, CommonData.ArtefactType type, short count, CommonData.IArtefactsDescriptions allDesc, ref HashSet<short> starred)
        {
            short skipped = 0;
            for (var i = 0; i < forHero.Items.Length; ++i)
            {
                var item = allDesc.GetDescription(forHero.Items[i].DescId);
                if (item != null && item.Type == type)
                {
                    starred.Add(forHero.Items[i].DescId);
                    skipped++;
                    if (skipped >= count)
                        break;
                }
            }
        }

        /// <summary>
        /// On later calls the cached set is returned as it is, even with different limits. It is
        /// the same instance, so a caller that changes it changes the cache. A hero without a
        /// ranking gets null, and that result is not cached.
        /// </summary>
        public HashSet<short> GetStarredArtefacts(short heroId, CommonData.IArtefactsDescriptions allDesc, short maxSparksArtefacts, short maxBattleArtefacts)
        {

            HashSet<short> lazyValue;
            if (_lazyHeroStarredArtefacts.TryGetValue(heroId, out lazyValue))
            {
                return lazyValue;
            }
            
            var forHero = _getHeroArtefactsRate(heroId);

            if (forHero == null)
                return null;

            
            HashSet<short> starred = new HashSet<short>();


            // Both types go into one set, each limited by its own count.
            _fillStarredAtefacts(forHero, CommonData.ArtefactType.Spark, maxSparksArtefacts, allDesc, ref starred);
            _fillStarredAtefacts(forHero, CommonData.ArtefactType.Battle, maxBattleArtefacts, allDesc, ref starred);

            _lazyHeroStarredArtefacts[heroId] = starred;

            return starred;
        }

        /// <summary>
        /// Сообщить, что герой использовал один из пары "рекомендуемых артефактов".
        /// Нужно для дальнейшей нормализации их количества
        /// </summary>
        /// <param name="heroId">Героя для которого был использован артефакт</param>
        /// <param name="artefactId">Id использованного артефакта</param>
        public void HeroArtefactActivated(short heroId, short artefactId, short showedId)
        {
            // Changes only the ranking's counters: GetRecommendedArtefacts reads them on its next
            // call, while a cached starred set stays as it was.
            var forHero = _getHeroArtefactsRate(heroId);

            if (forHero == null)
            {
                Log.e("Hero base artefacts not found for {0}", heroId);
                return;
            }
            forHero.ArtefactUsed(artefactId, showedId);
        }

        #region IDataStruct implementation

        public bool Serialize(IBinarySerializer dst)
        {
            // The order of these calls sets the stored layout, so changing it breaks the reading
            // of data stored before.
            dst.Add(ref Items);
            dst.Add(ref HeroArtefacts);

            return true;
        }

        public string toBase64String()
        {
            // Copied to a local because the serializer takes the value by ref, which 'this' cannot
            // be in a class.
            var data = this;
            var _data = Protocol.ProtocolSerializer.toArray(ref data);

            return Base64Helper.encode(_data);
        }


        public static PlayerArtefactsData fromBase64String(string data)
        {
            // Null or empty input means no data. Malformed Base64 throws from Convert.
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }
            var _data = SharedCode.Shared.Base64Helper.decode(data);
            

            return Protocol.ProtocolSerializer.fromArray<PlayerArtefactsData>(_data);

        }
        #endregion // IDataStruct implementation

        #region Autogenerated recommended artefacts

        /// <summary>
        /// Сортирует артефакты, выбирает наиболее подходящие артефакты в бой - рекомендованные
        /// </summary>
        private bool _calcHeroRecommendedArtefacts(IEnumerable<CommonData.UnitDescription> heroes, CommonData.IArtefactsDescriptions allDesc)
        {
            // With no heroes, HeroArtefacts stays null and every per-hero lookup then finds
            // nothing.
            if (heroes == null)
                return false;

            // Each rarity has a per-level coefficient and a flat one.
            var lvlCommon = allDesc.GetConstantValue(CommonData.ArtefactConstant.ScoreLevelCommon);
            var lvlRare = allDesc.GetConstantValue(CommonData.ArtefactConstant.ScoreLevelRare);
            var lvlEpic = allDesc.GetConstantValue(CommonData.ArtefactConstant.ScoreLevelEpic);

            var rarityCommon = allDesc.GetConstantValue(CommonData.ArtefactConstant.ScoreRarityCommon);
            var rarityRare = allDesc.GetConstantValue(CommonData.ArtefactConstant.ScoreRarityRare);
            var rarityEpic = allDesc.GetConstantValue(CommonData.ArtefactConstant.ScoreRarityEpic);

            var bonusRecommended = allDesc.GetConstantValue(CommonData.ArtefactConstant.ScoreRecommendedBonus);
            var skipIgnored = (byte)allDesc.GetConstantValue(CommonData.ArtefactConstant.SkipIgnored);
            var skipIgnoredThreshold = (int)allDesc.GetConstantValue(CommonData.ArtefactConstant.SkipIgnoredThreshold);

            var result = new List<HeroRecommendedArtefacts>();
            // Players owning at least SkipIgnoredThreshold items start each entry's counter at
            // SkipIgnored. Others get 255, so their entries take many showings before they drop
            // out.
            var recommendUseCountValue = Items.Length >= skipIgnoredThreshold ? skipIgnored : byte.MaxValue;

            foreach (var hero in heroes)
            {
                // Heroes with DescriptionId -1 get no ranking.
                if (hero.DescriptionId == -1) continue;

                var score = new List<ArtefactRecommendPriority>(Items.Length);

                // calc score or each artefact
                for (var i = 0; i < Items.Length; ++i)
                {
                    var item = Items[i];
                    var item_desc = allDesc.GetDescription(item.DescId);

                    var score_bonus = _isHeroRecommendedArtefact(hero.RecommendedArtefacts, item.DescId);

                    // Score = level coefficient × level + rarity coefficient + a bonus if the hero
                    // lists this artefact. A Rare item at level 3, with coefficients 2 and 5 and a
                    // bonus of 10, scores 2 × 3 + 5 + 10 = 21.
                    var i_score = _getRarityAddition(item_desc.Rarity, lvlCommon, lvlRare, lvlEpic) * item.Level + _getRarityAddition(item_desc.Rarity, rarityCommon, rarityRare, rarityEpic) + (score_bonus ? bonusRecommended : 0);

                    score.Add(new ArtefactRecommendPriority(item, i_score, recommendUseCountValue));
                }

                // sort them
                score.Sort((x, y) =>
                {
                    if (x.Score == y.Score) return 0;

                    return x.Score > y.Score ? -1 : 1;
                });


                // Each entry keeps only DescId and its starting counter; the score is not stored.
                var artefactsToUse = new RecommendedArtefactItem[score.Count];
                for (var j = 0; j < score.Count; ++j)
                {
                    artefactsToUse[j] = new RecommendedArtefactItem(score[j].Item.DescId, score[j].RecommendUseCount);
                }

                result.Add(new HeroRecommendedArtefacts(hero.DescriptionId, artefactsToUse));
            }

            HeroArtefacts = result.ToArray();


            return true;
        }


        /// <summary>
        /// For each rarity give an additional value
        /// </summary>
        /// <param name="rarity">Rarity.</param>
        private float _getRarityAddition(CommonData.ArtefactRarity rarity, float commonCoeff, float rareCoeff, float epicCoeff)
        {
            // Any rarity other than Rare or Epic, Common included, gets the common coefficient.
            float return_value = commonCoeff;
            switch (rarity)
            {
                case CommonData.ArtefactRarity.Rare:
                    return_value = rareCoeff;
                    break;
                case CommonData.ArtefactRarity.Epic:
                    return_value = epicCoeff;
                    break;
            }

            return return_value;
        }

        private bool _isHeroRecommendedArtefact(short[] artefacts, short artefactId)
        {
            // True if the hero's recommended list contains the id.
            return artefacts.Any(s => s == artefactId);
        }

        /// <summary>
        /// Данные об артефакте
        /// </summary>
        public class Item : IDataStruct, IPlayerArtefact
        {
            public short DescId;
            public byte Level;

            public Item() { }

            public Item(short descId, byte level) { DescId = descId; Level = level; }

            short IPlayerArtefact.DescId
            {
                get { return DescId; }
            }
            byte IPlayerArtefact.Level
            {
                get { return Level; }
            }

            #region IDataStruct implementation

            public bool Serialize(IBinarySerializer dst)
            {
                dst.Add(ref DescId);
                dst.Add(ref Level);


                return true;
            }

            #endregion // IDataStruct implementation
        }


        /// <summary>
        /// Описание рекомендуемого артефакта
        /// </summary>
        public class RecommendedArtefactItem : IDataStruct
        {

            /// <summary>
            /// Id описания артефакта
            /// </summary>
            public short DescId;

            /// <summary>
            /// Количество раз сколько раз рекомендовать этот артефакт при старте
            /// </summary>
            public byte UseCount;

            public RecommendedArtefactItem() { }

            public RecommendedArtefactItem(short descId, byte useCount) { DescId = descId; UseCount = useCount; }
            #region IDataStruct implementation

            public bool Serialize(IBinarySerializer dst)
            {
                dst.Add(ref DescId);
                dst.Add(ref UseCount);

                return true;
            }

            #endregion // IDataStruct implementation
        }

        /// <summary>
        /// Рекомендованные артефакты для героя
        /// </summary>
        public class HeroRecommendedArtefacts : IDataStruct
        {
            /// <summary>
            /// Id героя
            /// </summary>
            short mHeroId;

            /// <summary>
            /// Items, доступны для чтения, для внешнего мира
            /// </summary>
            RecommendedArtefactItem[] mItems;

            public HeroRecommendedArtefacts() { }

            public HeroRecommendedArtefacts(short heroId, RecommendedArtefactItem[] items) { mHeroId = heroId; mItems = items; }

            public short HeroId { get { return mHeroId; } }

            public RecommendedArtefactItem[] Items { get { return mItems; } }

            #region IDataStruct implementation

            public bool Serialize(IBinarySerializer dst)
            {
                dst.Add(ref mHeroId);
                dst.Add(ref mItems);

                return true;
            }

            #endregion // IDataStruct implementation

            /// <summary>
            /// Сообщить, что герой использовал один из пары "рекомендуемых артефактов".
            /// Нужно для дальнейшей нормализации их количества
            /// </summary>
            /// <param name="takenArtefactId">Id использованного артефакта</param>
            public void ArtefactUsed(short takenArtefactId, short showedArtefactId)
            {
                // RecommendedArtefactItem is a class, so changing item updates the ranking array
                // itself. The taken artefact drops to 0 and is filtered out of later
                // recommendations. The one shown but not taken loses one and never goes below 0;
                // for example, a counter of 3 that is shown and passed over three times removes
                // the entry.
                for (var i = 0; i < Items.Length; ++i)
                {
                    var item = Items[i];

                    if (item.DescId == takenArtefactId)
                    {
                        item.UseCount = 0;//reset score                    
                    }
                    else  if(item.DescId == showedArtefactId)
                    {
                        if (item.UseCount > 0)
                        {
                            item.UseCount-=(byte)1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Artefact recommend priority.
        /// Used to sorting
        /// </summary>
        class ArtefactRecommendPriority
        {
            /// <summary>
            /// Holds an item with its score only while ranking runs; it is not stored.
            /// </summary>
            public ArtefactRecommendPriority(Item item, float score, byte recommendUseCount)
            {
                Item = item;
                Score = score;
                RecommendUseCount = recommendUseCount;
            }
            /// <summary>
            /// Gets the score.
            /// The hingher, the better
            /// </summary>
            /// <value>The score.</value>
            public float Score { get; private set;}
            /// <summary>
            /// Gets the item.
            /// </summary>
            /// <value>The item.</value>
            public Item Item { get; private set;}
            /// <summary>
            /// Gets the recommend use count. 
            /// If value>0 after skirmish artivact is skipped
            /// </summary>
            /// <value>The recommend use count.</value>
            public byte RecommendUseCount { get; private set;}
        }

        #endregion // Autogenerated recommended artefacts
    }
}
