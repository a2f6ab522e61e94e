/*
 * Lets the localization library load bundle assets through ResourceSystem, returning null without
 * logging while the system is not ready.
 */
using I2.Loc;
using UnityEngine;

namespace Client {
  public class ResourceSystemLocalization : IResourceManager_Bundles {
    T IResourceManager_Bundles.LoadFromBundle<T>(string path) {
      var resSys = ResourceSystem.Instance;
      if (!resSys.IsReady) {
        return null;
      }

      return resSys.LoadAsset<T>(path);
    }
  }
}
