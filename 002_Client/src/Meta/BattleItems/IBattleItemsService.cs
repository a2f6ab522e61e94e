/*
 * Contract for a hero's battle item builds. The getters return their results directly. Saving,
 * copying, restoring, selecting, renaming and fetching top builds report success or an Error
 * through optional callbacks. The two events deliver updated arrays of builds and selected builds.
 */
using Meta.Client.Network;
using Meta.MetaContext;
using MetaGame;
using Shared.Meta;
using Shared.Meta.BattleItems;

namespace Meta.BattleItems
{
    public interface IBattleItemsService : IMetaService
    {
        BattleItemsBuild[] GetBuildsForHero(short heroDescId);
        BattleItemsBuild GetBuildForHeroById(short heroDescId, short buildId);
        short[] GetDefaultBuildForHeroById(short heroDescId, short buildId);
        short[] GetSelectedBuildForHero(short heroDescId);
        /// <summary>
        /// Callbacks default to null, so callers may leave them out; itemDescIds lists the item
        /// description ids that make up the build.
        /// </summary>
        void SaveBuild(short heroDescId, short buildId, short[] itemDescIds, System.Action onSuccess = null, System.Action<Error> onFail = null);
        void CopyBuild(CopyBuildData data, System.Action onSuccess = null, System.Action<Error> onFail = null);
        void RestoreDefaultBuild(short heroDescId, short buildId, System.Action onSuccess = null, System.Action<Error> onFail = null);
        void GetTopBuilds(short heroDescId, System.Action<BattleItemsTopBuild[]> onSuccess = null, System.Action<Error> onFail = null);

        short GetSelectedBuildIdForHero(short heroID);
        void SelectBuild(short heroDescId, short buildId, System.Action onSuccess = null, System.Action<Error> onFail = null);
        /// <summary>
        /// Unlike the other actions, choosing a build for a battle reports both outcomes as a
        /// ClientMessage rather than an Error.
        /// </summary>
        void SelectBuildForBattle(BattleType battleType, short heroDescId, short buildId, System.Action<ClientMessage> onSuccess = null, System.Action<ClientMessage> onFail = null);
        void RenameBuild(short heroDescId, short buildId, string name, System.Action onSuccess = null, System.Action<Error> onFail = null);
        string GetDefaultBuildNameTag(short heroDescId, short buildId);

        event System.Action<BattleItemsBuild[]> BuildsUpdated;
        event System.Action<BattleItemsSelectedBuild[]> SelectedBuildsUpdated;
    }
}
