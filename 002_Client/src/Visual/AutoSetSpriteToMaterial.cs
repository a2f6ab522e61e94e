/*
 * Each time the object is enabled, writes targetSprite into the main texture of one material on
 * the required Renderer.
 */
using UnityEngine;

namespace Visual
{
	[RequireComponent(typeof(Renderer))]
	public class AutoSetSpriteToMaterial : MonoBehaviour
	{
		public Sprite targetSprite;
		public int targetMaterialIndex;
		[Tooltip("for not modify assets in editor runtime always true")]
		public bool useInstanceMaterial;

		Renderer _targetRenderer;

		void Awake()
		{
			_targetRenderer = GetComponent<Renderer>();
		}

		void OnEnable()
		{
			// Renderer.materials gives per-renderer copies; sharedMaterials edits the asset
			// itself. targetMaterialIndex must be within the array's bounds.
			Material material = useInstanceMaterial ? _targetRenderer.materials[targetMaterialIndex] : _targetRenderer.sharedMaterials[targetMaterialIndex];

			if (material != null)
				material.SetSpriteToMainTexture(targetSprite);
		}
	}
}
