/*
 * Tracks tutorial missions as a TutorialMissions list of TutorialMission records, each a byte
 * mission id and a completion flag written in that order. The list reuses ArrayOf for array
 * serialization and its text dump.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class TutorialMissions : ArrayOf<TutorialMission>
    {
        public TutorialMissions()
        {
        }

        public TutorialMissions(TutorialMission[] missions) : base(missions)
        {
        }

        public override string ToString()
        {
            return string.Format("[TutorialMissions] {0}", base.ToString());
        }
    }

    public class TutorialMission : IDataStruct
    {
        /// <summary>
        /// Mission ids fit in one byte, 0 to 255.
        /// </summary>
        public byte MissionId;
        public bool Completed;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref MissionId);
            dst.Add(ref Completed);
            return true;
        }

        public override string ToString()
        {
            return string.Format("[TutorialMission] MissionId = '{0}'; Completed = '{1}'", MissionId, Completed);
        }
    }
}
