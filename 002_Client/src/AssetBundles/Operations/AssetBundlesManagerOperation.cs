/*
 * Base of the operations a bundles manager runs in its queue: each works on one item, whose name
 * is the operation's Name, for the owner that made it.
 */
using WELRITEC.Operations;

namespace AssetBundles.Operations
{
    public abstract class AssetBundlesManagerOperation : Operation
    {
        protected AssetBundlesManagerOperation(IAssetBundlesOwner owner, string name)
        {
            Owner = owner;
            Name = name;
        }

        protected IAssetBundlesOwner Owner { get; private set; }
    }
}
