/*
 * Per-hero end-of-battle summary: the kills the hero scored by target kind, the deaths by killer
 * kind, and the hero's role and unit id. Serialize is shared by writing and reading, so its call
 * order is the message layout.
 */
using Shared.Battle;
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    /// <summary>
    /// Модель хранит сводную статистику по герою в конце боя. Передается клиенту
    /// </summary>
    public class SummaryHeroStatisticsModel : IDataStruct
    {
        /// <summary>
        /// То, что не является UnitId здесь -- deprecated по сравнению с PersonRecord - пока все равно передается, ибо понадобится обратное
        /// восстановление при рекомбинации команды.
        /// </summary>
        public BattleTopology.PlayerRole role;
        public ID<IEntity> UnitId;

        public byte fragsHero = 0;
        public byte fragsAssistHero = 0;
        /// <summary>
        /// Creep and neutral kill counts are shorts, up to 32767; the other counters are bytes, up
        /// to 255.
        /// </summary>
        public short fragsCreep = 0;
        public byte fragsBuilding = 0;
        public short fragsNeutral = 0;

        public byte killedByHero = 0;
        public byte killedByCreep = 0;
        public byte killedByBuilding = 0;
        public byte killedByNeutral = 0;

        #region ISaveLoad implementation
        #region Operators
        /// <summary>
        /// Operator reads and writes itself from and to stream
        /// </summary>
        /// <param name="saver"></param>
        /// <returns></returns>
        public bool Serialize(IBinarySerializer saver)
        {
            // Role goes first and UnitId goes last, which differs from the declaration order;
            // changing this order on one side only would misread every field after the change.
            saver.Add(ref role);
            saver.Add(ref fragsHero);
            saver.Add(ref fragsAssistHero);
            saver.Add(ref fragsCreep);
            saver.Add(ref fragsBuilding);
            saver.Add(ref fragsNeutral);

            saver.Add(ref killedByHero);
            saver.Add(ref killedByCreep);
            saver.Add(ref killedByBuilding);
            saver.Add(ref killedByNeutral);

            saver.Add(ref UnitId);


            return true;
        }
        #endregion Operators
        #endregion ISaveLoad implementation
    }
}
