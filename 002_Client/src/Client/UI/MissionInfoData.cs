/*
 * Display data for one mission: enabled and last-available flags, stars, uid, name, icon path and
 * required heroes power.
 */
using UnityEngine;

namespace Client.UI
{
    public struct MissionInfoData
    {
        public bool IsEnabled;
        public bool IsLastAvalible;
		public int StarsAchieved;
        public string MissionUid;
        /// <summary>
        /// The mission's shown name.
        /// </summary>
        public string MissionName;
        public string MissionIconPath;
        public int RequiredHeroesPower;
    }
}
