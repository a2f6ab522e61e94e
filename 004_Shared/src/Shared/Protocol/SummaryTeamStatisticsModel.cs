/*
 * Per-team end-of-battle summary sent to the client. The same Serialize method both writes and
 * reads the four fields, so the order of the Add calls is the wire layout and both sides must keep
 * it identical.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    /// <summary>
    /// Модель хранит сводную статистику по Команде в конце боя. Передается клиенту
    /// </summary>
    public class SummaryTeamStatisticsModel : IDataStruct
    {
        /// <summary>
        /// Id команды. Диапазон: [0..N] -- игроки, -1 -- места под ботов. 
        /// </summary>
        public sbyte TeamId = -1;

        /// <summary>
        /// Опыт захвачен
        /// </summary>
        public int Experience = 0;

        /// <summary>
        /// Число фрагов герой за всю игру
        /// </summary>
        public byte FragsHero = 0;

        /// <summary>
        /// Number of neutral creature fragged by player's troops
        /// </summary>
        public byte FragsRoshan = 0;

        #region ISaveLoad implementation
        #region Operators
        /// <summary>
        /// Operator reads and writes itself from and to stream
        /// </summary>
        /// <param name="saver"></param>
        /// <returns></returns>
        public bool Serialize(IBinarySerializer saver)
        {
            // TeamId keeps its default of -1 until it is set, so an unassigned team is sent as -1;
            // the byte-sized frag counters after it hold only 0..255.
            saver.Add(ref TeamId);
            saver.Add(ref Experience);
            saver.Add(ref FragsHero);
            saver.Add(ref FragsRoshan);
            return true;
        }
        #endregion Operators
        #endregion ISaveLoad implementation
    }
}
