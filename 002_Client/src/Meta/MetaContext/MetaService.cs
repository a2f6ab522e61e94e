/*
 * Base of the meta services: Activate keeps the meta network the service sends on, and Deactivate
 * drops it together with the handlers the service registered under its own name.
 */
using Meta.Client.Network;

namespace Meta.MetaContext
{
    public abstract class MetaService : IMetaService
    {
        protected IMetaNetwork _metaNetwork;

        public virtual void Activate(IMetaNetwork metaNetwork)
        {
            _metaNetwork = metaNetwork;
        }

        public virtual void Deactivate()
        {
            var owner = this as INetworkResponseListener;
            if (_metaNetwork != null && owner != null)
            {
                _metaNetwork.CommandHandler.RemoveLocalCommandHandlers(owner);
            }
            _metaNetwork = null;
        }
    }
}
