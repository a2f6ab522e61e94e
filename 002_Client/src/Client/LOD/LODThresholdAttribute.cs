using UnityEngine;

namespace Client.LOD
{
    /// <summary>
    /// Marks a field holding a level of detail (a camera zoom threshold) for the editor.
    /// </summary>
    internal class LODThresholdAttribute : PropertyAttribute
    {
    }
}
