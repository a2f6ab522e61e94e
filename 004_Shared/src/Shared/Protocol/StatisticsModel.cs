/*
 * Whole end-of-battle summary: arrays of per-hero and per-team models plus the winner id, all
 * serialized in one pass.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    /// <summary>
    /// Модель хранит сводную статистику по всем командам и героям в конце боя. Передается клиенту
    /// </summary>
    public class StatisticsModel : IDataStruct
    {
        /// <summary>
        /// Статистика по всем героям
        /// </summary>
        public SummaryHeroStatisticsModel[] summaryPlayers;

        /// <summary>
        /// Статистика по всем командам
        /// </summary>
        public SummaryTeamStatisticsModel[] summaryTeams;

        /// <summary>
        /// Id выигравшей команды (-1 если ничья)
        /// </summary>
        public int mWinnerId;



        public StatisticsModel()
        {
        }

        /// <summary>
        /// Id выигравшей команды (-1 если ничья)
        /// </summary>
        public int WinnerTeam
        {
            // Read-only view of mWinnerId, so -1 means a draw here too; the field itself stays
            // public and writable.
            get { return mWinnerId; }
        }


        #region ISaveLoad implementation
        #region Operators
        /// <summary>
        /// Operator reads and writes itself from and to stream
        /// </summary>
        /// <param name="saver"></param>
        /// <returns></returns>
        public bool Serialize(IBinarySerializer saver)
        {
            // Each array is passed with its element type. Heroes come first, then teams, then the
            // winner id, and this is the fixed layout.
            saver.Add<SummaryHeroStatisticsModel>(ref summaryPlayers);
            saver.Add<SummaryTeamStatisticsModel>(ref summaryTeams);
            saver.Add(ref mWinnerId);
             
            return true;
        }
        #endregion Operators
        #endregion ISaveLoad implementation



    }
}
