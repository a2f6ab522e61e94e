using UnityEngine;

namespace Client.UI.LeagueChanges
{
    /// Хранит всю информацию, необходимую для отыгрывания анимации изменения лиги
    public interface ILeagueChangeAnimationContext
    {
        /// <summary>
        /// A MonoBehaviour used to start the animation coroutines.
        /// </summary>
        MonoBehaviour CoroutineStarter { get; }
        RankWidgetView RankView { get; }
        RankedStarsView StarsView { get; }
        MasterPointsWidgetView MasterPointsView { get; }
        /// <summary>
        /// Durations and delays for each animation step.
        /// </summary>
        Timings Timings { get; }
    }
}
