using Network.Client;
using Network;
using Shared.Protocol;
using Common.MetaGame;
using Shared.BinarySerializer;
using Shared.Protocol.PlayerContext;

namespace Client.Bot
{
    class PlayerContextTestClass : AbstractHandler
    {
        private MetaNetwork mMetaNetwork;

        public PlayerContextTestClass(MetaNetwork metaNetwork) : base(metaNetwork)
        {
            mMetaNetwork = metaNetwork;
            mMetaNetwork.CommandHandler.RegisterGlobalHandler(MetaCommand.PlayerContext, this);
            RegisterHandler((ushort)Command.UpdateCommonData, _OnUpdateCommonData);
            RegisterHandler((ushort)Command.UpdateHeroes, _OnUpdateHeroes);
            RegisterHandler((ushort)Command.UpdateRunes, _OnUpdateRunes);
            RegisterHandler((ushort)Command.UpdateRuneSets, _OnUpdateRuneSets);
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
