/*
 * Sets a grid layout's cell width and height as fractions of its own rect size. This runs once in
 * Awake and again whenever the rect is resized, in edit mode too, because of ExecuteInEditMode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    /// <summary>
    /// Changes cell size of grid layout group depending on rect transform inner dimensions.
    /// </summary>
    [RequireComponent(typeof(GridLayoutGroup))]
    [ExecuteInEditMode]
    public sealed class GridLayoutGroupCellSize : MonoBehaviour
	{
        [SerializeField]
        private bool setHorizontal;

        [Range(0, 1)]
        [SerializeField]
        private float horizontalPercentage;

        [SerializeField]
        private bool setVertical;

        [Range(0, 1)]
        [SerializeField]
        private float verticalPercentage;

        private GridLayoutGroup group;
        private RectTransform rectTransform;

        private void Awake()
        {
            group = GetComponent<GridLayoutGroup>();
            rectTransform = GetComponent<RectTransform>();

            UpdateCellSize();
        }

        /// <summary>
        /// Example: a 600-wide rect with horizontalPercentage 0.25 gives 150-wide cells; the
        /// group's padding and spacing are not subtracted first. An axis whose flag is off keeps
        /// the cell size set in the inspector.
        /// </summary>
        private void UpdateCellSize()
        {
            // Skips the update until Awake has cached both components.
            if (group != null && rectTransform != null)
            {
                if (setHorizontal || setVertical)
                {
                    var cellSize = group.cellSize;
                    if (setHorizontal)
                    {
                        cellSize.x = rectTransform.rect.size.x * horizontalPercentage;
                    }
                    if (setVertical)
                    {
                        cellSize.y = rectTransform.rect.size.y * verticalPercentage;
                    }
                    group.cellSize = cellSize;
                }
            }
        }

        private void OnRectTransformDimensionsChange()
        {
            UpdateCellSize();
        }
    }
}
