/*
 * Listens for pushed PlayerContext updates and logs them. The constructor registers this object as
 * the global handler for the PlayerContext command and binds four update subcommands (common data,
 * heroes, runes and rune sets) to handlers. Each handler casts the payload to its expected type
 * with as, returns silently when the cast gives null, and otherwise logs the object's string form.
 */
using Meta.Client.Network;
using Network;
using Shared.Protocol;
using MetaGame;
using Shared.BinarySerializer;
using Shared.Protocol.PlayerContext;

namespace Client.Bot
{
    class PlayerContextTestClass : AbstractHandler
    {
        private IMetaNetwork mMetaNetwork;

        public PlayerContextTestClass(IMetaNetwork metaNetwork) : base(metaNetwork)
        {
            mMetaNetwork = metaNetwork;
            mMetaNetwork.CommandHandler.RegisterGlobalHandler(MetaCommand.PlayerContext, this);
            RegisterHandler((ushort)PlayerContextSubCommand.UpdateCommonData, _OnUpdateCommonData);
            RegisterHandler((ushort)PlayerContextSubCommand.UpdateHeroes, _OnUpdateHeroes);
            RegisterHandler((ushort)PlayerContextSubCommand.UpdateRunes, _OnUpdateRunes);
            RegisterHandler((ushort)PlayerContextSubCommand.UpdateRuneSets, _OnUpdateRuneSets);
        }

        private void _OnUpdateCommonData(IDataStruct response)
        {
            var common = response as Shared.Protocol.PlayerContext.Common;
            if (common == null) return;
            Log.i("Protocol.Common: {0}", common);
        }

        private void _OnUpdateHeroes(IDataStruct response)
        {
            var heroes = response as Heroes;
            if (heroes == null) return;
            Log.i("Protocol.Heroes: {0}", heroes);
        }

        private void _OnUpdateRunes(IDataStruct response)
        {
            var heroActiveRunes = response as HeroActiveRunes;
            if (heroActiveRunes == null) return;
            Log.i("Protocol.HeroActiveRunes: {0}", heroActiveRunes);
        }

        private void _OnUpdateRuneSets(IDataStruct response)
        {
            var runeSets = response as HeroRuneSets;
            if (runeSets == null) return;
            Log.i("Protocol.HeroRuneSets: {0}", runeSets);
        }

    }
}
