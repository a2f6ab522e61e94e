/*
 * The developer's battle debug overlay: what the debug blueprints report (units spawned with their
 * level, units killed, heroes' highest damage per second), one line each, newest last, as the
 * overlay lists them; each line also goes to the log. Nothing is drawn.
 */
using System.Collections.Generic;
using Shared;
using Shared.Battle;
using Shared.Battle.DebugBlueprints;

namespace Client.Visual.Modules
{
    public class DebugModule
    {
        private const int MAX_LINES = 50;

        private readonly List<string> mLines = new List<string>();

        public IList<string> Lines { get { return mLines; } }

        public void UnitSpawned(ID<IEntity> unitId, int level)
        {
            AddLine(string.Format("unit {0} spawned, level {1}", unitId, level));
        }

        public void UnitKilled(ID<IEntity> unitId)
        {
            AddLine(string.Format("unit {0} killed", unitId));
        }

        public void HeroDps(HeroDPSDebugBlueprint dps)
        {
            AddLine(string.Format("hero {0} dps: out {1:0.#}/{2:0.#}, in {3:0.#}/{4:0.#}", dps.UnitId,
                dps.MaxShortOutgoingDps, dps.MaxLongOutgoingDps, dps.MaxShortIncomingDps, dps.MaxLongIncomingDps));
        }

        private void AddLine(string line)
        {
            Log.d("Debug: {0}", line);
            mLines.Add(line);
            if (mLines.Count > MAX_LINES)
                mLines.RemoveAt(0);
        }
    }
}
