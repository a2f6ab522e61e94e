/*
 * Common lifecycle for meta services: Activate hands over a meta network connection, and
 * Deactivate ends the service.
 */
using Meta.Client.Network;

namespace Meta.MetaContext
{
    public interface IMetaService
    {
        void Activate(IMetaNetwork metaNetwork);
        void Deactivate();
    }
}
