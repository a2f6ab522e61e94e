/*
 * Puts a sprite on a material: its texture becomes the main texture, tiled and offset to the
 * sprite's rectangle of it.
 */
using UnityEngine;

namespace Visual
{
    public static class MaterialExtensions
    {
        public static void SetSpriteToMainTexture(this Material material, Sprite sprite)
        {
            if (sprite == null || sprite.texture == null)
            {
                material.mainTexture = null;
                return;
            }
            var texture = sprite.texture;
            var rect = sprite.rect;
            material.mainTexture = texture;
            if (texture.width > 0 && texture.height > 0)
            {
                material.SetTextureScale("_MainTex", new Vector2(rect.width / texture.width, rect.height / texture.height));
                material.SetTextureOffset("_MainTex", new Vector2(rect.x / texture.width, rect.y / texture.height));
            }
        }
    }
}
