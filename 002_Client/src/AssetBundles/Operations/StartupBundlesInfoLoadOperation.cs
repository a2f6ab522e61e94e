/*
 * Loads the startup bundle list shipped in the build from the owner's local URL and hands the
 * parsed result to the owner. Update polls the request. When it finishes, the owner is given a
 * StartupAssetBundlesInfo, or an empty one if the file is missing or fails to parse. IsDone is
 * then read back from the owner as that value being non-null.
 */
using System;
using AssetBundles.Startup;
using UnityEngine;

namespace AssetBundles.Operations
{
    class StartupBundlesInfoLoadOperation : AssetBundlesManagerOperation
    {
        public StartupBundlesInfoLoadOperation(IAssetBundlesOwner owner) : base(owner, StartupAssetBundlesInfo.FILE_NAME)
        {
            www = new WWW(Owner.LocalURL(StartupAssetBundlesInfo.FILE_NAME));
        }

        public override bool Update()
        {
            if (www != null && www.isDone)
            {
                if (www.error != null)
                {
                    Debug.LogFormat("No startup bundles in build");
                    Owner.StartupAssetBundlesInfo = new StartupAssetBundlesInfo();
                }
                else
                {
                    try
                    {
                        Owner.StartupAssetBundlesInfo = StartupAssetBundlesInfo.Parse(www.text);
                    }
                    catch (Exception e)
                    {
                        Debug.LogErrorFormat("StartupBundlesInfoLoadOperation: {0}", e);
                        Owner.StartupAssetBundlesInfo = new StartupAssetBundlesInfo();
                    }
                }

                // Disposing and clearing www makes later Update calls skip this block, so the
                // owner's value is assigned only once per request.
                www.Dispose();
                www = null;
            }

            // Returns true while work remains, that is, until the owner holds info or the
            // operation is cancelled.
            return !IsDone && !IsCancelled;
        }

        public override bool IsDone { get { return null != Owner.StartupAssetBundlesInfo; } }

        protected WWW www;
    }
}
