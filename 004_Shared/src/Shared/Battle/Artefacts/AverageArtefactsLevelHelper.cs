/*
 * Averages artefact levels over the players added to a session and returns the result as a byte of
 * at least 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.Battle.Artefacts
{
    /// <summary>
    /// Помощник для подсчета среднего уровня артефактов, всех игроков в сессии.
    /// Используется в турнирной сессии.
    /// </summary>
    public class AverageArtefactsLevelHelper
    {
        private readonly CommonData.IArtefactsDescriptions _artefactsDescriptions;
        private readonly List<int> _averageList;

        private const int MIN_LEVEL = 1;


        public AverageArtefactsLevelHelper(CommonData.IArtefactsDescriptions artefactsDescriptions)
        {
            _artefactsDescriptions = artefactsDescriptions;
            _averageList = new List<int>();
        }

        public void add(PlayerArtefactsData playerArtefactsData)
        {
            if (playerArtefactsData != null &&
                playerArtefactsData.Items != null &&
                playerArtefactsData.Items.Any())
            {
                // Divides by the number of all artefact descriptions rather than by the items
                // owned, so unowned artefacts count as level 0. Levels 4 and 6 with 10
                // descriptions give 10 / 10 = 1, and integer division drops any remainder.
                var total = playerArtefactsData.Items.Sum(x => x.Level);
                var average = total / _artefactsDescriptions.AllArtefacts.Count();
                _averageList.Add(Math.Max(average, MIN_LEVEL));
            }
        }

        public byte get()
        {
            // Takes the mean of the per-player averages with integer division, floored at
            // MIN_LEVEL; for example, 3 and 4 give 7 / 2 = 3.
            return (byte)(_averageList.Count == 0 ? MIN_LEVEL : Math.Max(MIN_LEVEL, _averageList.Sum(x => x) / _averageList.Count));
        }
    }
}
