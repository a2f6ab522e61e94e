/*
 * Moves renderers into transparent render queues by tag: each shared material is swapped for the
 * one that RenderQueueManager.Acquire returns for the tag's queue. The manager is the per-scene
 * instance for this object's scene. One entry point adjusts the whole subtree under each child
 * from GetChild, and the other adjusts only the transform from ShowTransform.
 */
using Client;
using I2.Loc;
using System;
using Object = UnityEngine.Object;
namespace Visual {
  public abstract class VisualBehaviour : Client.CachedMonoBehavior, IVisualObjectTransformProvider {
    protected VisualBehaviour(bool useLateUpdate) :base(useLateUpdate) { }

    protected void ReorderChildrenTransparentRenderers() {
      var rqPlacer = Client.NotSingleton<Client.RenderQueueManager>.InstanceForScene(gameObject.scene);
      for (int i = ChildCount, I = 0; I < i; ++I) {
        Traverse(GetChild(I), rqPlacer);
      }
    }

    protected void ReorderTransparentRenderer() {
      var rqPlacer = Client.NotSingleton<Client.RenderQueueManager>.InstanceForScene(gameObject.scene);
      AdjustRenderer(ShowTransform(), rqPlacer);
    }

    private static void AdjustRenderer(UnityEngine.Transform obj, Client.RenderQueueManager rqPlacer) {
      var r = obj.GetComponent<UnityEngine.Renderer>();
      if (r != null) {
        Client.RenderQueueManager.RenderOrder queue;
        switch (obj.tag) {
        case "TransparentBottom": queue = RenderQueueManager.RenderOrder.TransparentBottom; break;
        case "TransparentTop": queue = RenderQueueManager.RenderOrder.TransparentTop; break;
        case "Untagged": queue = RenderQueueManager.RenderOrder.TransparentMiddle; break;
        // Unknown tags still get the middle queue. With asserts on, the error names the hierarchy
        // path, built from the object upward, e.g. Root.Child.Leaf. with a trailing dot.
        default: queue = RenderQueueManager.RenderOrder.TransparentMiddle;
          if (DBG.Diagnostics.AssertsOn) {
            var path = string.Empty ;
            for (var parent = obj; parent != null; parent = parent.parent) {
              path = parent.name + "." + path;
            }
            Log.e("Game object '{0}' has unknown tag = '{1}'", path, obj.tag);
          }
          break;
        }
        var mats = r.sharedMaterials;
        // A single material goes through the sharedMaterial setter. Otherwise a new array is built
        // and assigned, which also covers a renderer with zero materials.
        if (mats.Length == 1) {
          var material = rqPlacer.Acquire(mats[0], queue);
          r.sharedMaterial = material;
        } else {
          var materials = new UnityEngine.Material[mats.Length];
          for (var i = 0; i < materials.Length; ++i) {
            materials[i] = rqPlacer.Acquire(mats[i], queue);
          }
          r.sharedMaterials = materials;
        }
      }
    }

    private static void Traverse(UnityEngine.Transform obj, Client.RenderQueueManager rqPlacer) {
      AdjustRenderer(obj, rqPlacer);
      for (int i = obj.childCount, I = 0; I < i; ++I) {
        Traverse(obj.GetChild(I), rqPlacer);
      }
    }
  }
} // namespace Visual
