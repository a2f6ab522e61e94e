/*
 * The rates section's diagram (GUIPlayerProfileRatesSectionView): a polygon with one vertex per value
 * (0..1 each). Nothing is drawn here: it keeps the values set and whether they are drawn.
 */
using UnityEngine;

namespace Client.UI
{
    public class GUIPlayerProfileDiagramma : MonoBehaviour
    {
        private float[] _values = new float[0];

        public float[] Values { get { return _values; } }

        public bool IsDrawn { get; private set; }

        public void SetupVertices(float[] values)
        {
            _values = values ?? new float[0];
            IsDrawn = false;
        }

        public void DrawDiagramma()
        {
            IsDrawn = true;
        }

        public void Reset()
        {
            IsDrawn = false;
        }
    }
}
