/*
 * Carries per-hero profile statistics. ProfileHero extends LevelData with a hero id and game, win,
 * kill, death, assist and MVP counts, and ProfileHeroesResponse sends an array of them.
 */
using Shared.BinarySerializer;
using Shared.Protocol.PlayerContext;

namespace Shared.Protocol
{
    public class ProfileHero : LevelData
    {
        public short HeroId;
        public int GamesCount;
        public int WinsCount;
        public int KillsCount;
        public int DeathsCount;
        public int AssistsCount;
        public int MvpsCount;

        public ProfileHero()
        {
        }

        /// <summary>
        /// The inherited LevelData fields come first. If the base returns false, none of the hero
        /// fields are read or written.
        /// </summary>
        public override bool Serialize(IBinarySerializer dst)
        {
            if (!base.Serialize(dst))
                return false;
            dst.Add(ref HeroId);
            dst.Add(ref GamesCount);
            dst.Add(ref WinsCount);
            dst.Add(ref KillsCount);
            dst.Add(ref DeathsCount);
            dst.Add(ref AssistsCount);
            dst.Add(ref MvpsCount);
            return true;
        }
    }

    public class ProfileHeroesResponse : IDataStruct
    {
        public ProfileHero[] Heroes;

        public ProfileHeroesResponse()
        { }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Heroes);
            return true;
        }
    }
}
