/*
 * Reads the startup resource files list from the local build with WWW and stores it on the owner
 * once the request completes. A missing file or a parse exception both leave an empty
 * StartupResourceFilesInfo, so the owner's value is non-null after this finishes.
 */
using System;
using AssetBundles.Startup;
using WELRITEC.Operations;
using UnityEngine;

namespace AssetBundles.Operations {
	internal class StartupResourceFilesInfoLoadOperation : AssetBundlesManagerOperation
	{
		protected WWW www;
		
		public StartupResourceFilesInfoLoadOperation(IAssetBundlesOwner owner) : base(owner, "StartupResourceFilesInfo.json")
		{
			string path = Owner.LocalURL("StartupResourceFilesInfo.json");
			www = new WWW(path);
		}

		public override void Update() {
			if(www.isDone) {
				if (www.error != null) {
					Debug.LogFormat("No startup bundles in build");
					Owner.StartupResourceFilesInfo = new StartupResourceFilesInfo();
				} else {
					try {
						Owner.StartupResourceFilesInfo = StartupResourceFilesInfo.Parse(www.text);
					} catch (System.Exception e) {
						Debug.LogErrorFormat("StartupBundlesInfoLoadOperation: {0}", e);
						Owner.StartupResourceFilesInfo = new StartupResourceFilesInfo();
					}
				}

				State = OperationState.Finished;
				www.Dispose();
			}
		}
	}
}
