using DBG;
using UnityEngine;

namespace Visual
{
    [RequireComponent(typeof(Renderer))]
    public class BushMaterialSet : MonoBehaviour
    {
        public Material[] Materials;
        private Material[] startMaterials;
        private bool _isInBush;
        private Renderer cachedRenderer;

        private void Awake()
        {
            cachedRenderer = GetComponent<Renderer>();
            // The array is kept so the original shared materials can be restored later.
            startMaterials = cachedRenderer.sharedMaterials; // Do not use renderer.materials here. This will instantiate a new materials array on the renderer
            // Both arrays must be the same length so swapping keeps the same material slots on the
            // renderer.
            Diagnostics.Assert(startMaterials.Length == this.Materials.Length, 
                "{0}: Set of materials for hiding in bush differs in length from set of materials on the Renderer. Ask Alex or Sam about it", this.gameObject.name);
        }

        /// <summary>
        /// Replaces materials to bush's materials
        /// </summary>
        public void SetBushMaterials()
        {
            // The flag makes repeated calls do nothing, so materials are not assigned again on
            // every call.
            if (!_isInBush)
            {
                _isInBush = true;
                cachedRenderer.materials = this.Materials;
            }
        }

        /// <summary>
        /// Restore original materials from model
        /// </summary>
        public void RestoreOriginalMaterials()
        {
            if (_isInBush)
            {
                _isInBush = false;
                cachedRenderer.materials = startMaterials; // Same as above - we saved non-instatiated array here, so assigning it downs not break the sharedMaterials array
            }
        }
    }
}
