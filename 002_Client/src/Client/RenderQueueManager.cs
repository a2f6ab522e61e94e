/*
 * The scene's render-queue places of transparent materials: Acquire gives, for a material and a
 * layer, one copy of the material drawn in that layer's queue (made on the first request and
 * shared by every later one), so that transparent objects draw layer by layer: bottom, middle,
 * top, then the health texts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Client
{
    public class RenderQueueManager : NotSingleton<RenderQueueManager>
    {
        public enum RenderOrder
        {
            TransparentBottom,
            TransparentMiddle,
            TransparentTop,
            HealthText,
        }

        /// <summary>
        /// Unity's queue of transparent geometry; the layers follow it in their order.
        /// </summary>
        private const int TRANSPARENT_QUEUE = 3000;

        private readonly Dictionary<KeyValuePair<Material, RenderOrder>, Material> mAcquired = new Dictionary<KeyValuePair<Material, RenderOrder>, Material>();

        public Material Acquire(Material source, RenderOrder order)
        {
            if (source == null)
            {
                return null;
            }
            var key = new KeyValuePair<Material, RenderOrder>(source, order);
            Material material;
            if (!mAcquired.TryGetValue(key, out material) || material == null)
            {
                material = new Material(source);
                material.name = source.name + " " + order;
                material.renderQueue = TRANSPARENT_QUEUE + 1 + (int)order;
                mAcquired[key] = material;
            }
            return material;
        }

        private void OnDestroy()
        {
            foreach (var material in mAcquired.Values)
            {
                Destroy(material);
            }
            mAcquired.Clear();
        }
    }
}
