/*
 * Wraps CommonData.PlayerRotationHeroes in two layers for the protocol: SharedDataChanges holds a
 * RotationHeroesChanges, which holds the rotation heroes object. Serializing the outer type passes
 * straight through both wrappers to PlayerRotationHeroes.Serialize. The wire layout is therefore
 * that object's own, with nothing added by either wrapper.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol.PlayerContext
{
    public class RotationHeroesChanges : IDataStruct
    {
        /// <summary>
        /// The reference never changes after construction. Deserializing fills the existing
        /// instance through its own Serialize rather than replacing it.
        /// </summary>
        private readonly CommonData.PlayerRotationHeroes _rotationHeroes;

        public RotationHeroesChanges()
        {
            _rotationHeroes = new CommonData.PlayerRotationHeroes();
        }

        public RotationHeroesChanges(CommonData.PlayerRotationHeroes rotationHeroes)
        {
            _rotationHeroes = rotationHeroes;
        }

        public CommonData.PlayerRotationHeroes RotationHeroes
        {
            get { return _rotationHeroes; }
        }

        #region Serialize
        /// <summary>
        /// The inner result is not checked; this method returns true whatever
        /// PlayerRotationHeroes.Serialize returns, and the outer wrapper does the same.
        /// </summary>
        public bool Serialize(IBinarySerializer dst)
        {
            _rotationHeroes.Serialize(dst);
            return true;
        }
        #endregion
    }

    public class SharedDataChanges : IDataStruct
    {
        private readonly RotationHeroesChanges _rotationHeroesChanges;

        public SharedDataChanges()
        {
            _rotationHeroesChanges = new RotationHeroesChanges();
        }

        public SharedDataChanges(RotationHeroesChanges rotationHeroesChanges)
        {
            _rotationHeroesChanges = rotationHeroesChanges;
        }

        public RotationHeroesChanges RotationHeroesChanges
        {
            get { return _rotationHeroesChanges; }
        }

        #region Serialize
        public bool Serialize(IBinarySerializer dst)
        {
            _rotationHeroesChanges.Serialize(dst);
            return true;
        }
        #endregion
    }
}
