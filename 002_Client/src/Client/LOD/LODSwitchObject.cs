using System;
using UnityEngine;

namespace Client.LOD
{
    /// <summary>
    /// Pair GameObject and <see cref="LODThresholdAttribute"/> for visual representation
    /// </summary>
    [Serializable]
    internal struct LODSwitchObject
    {
        /// <summary>
        /// Game object which will be activated when camera zoom will more than <see cref="LevelOfDetail"/>.
        /// </summary>
        public GameObject Object;

        /// <summary>
        /// <see cref="LODThresholdAttribute"/>
        /// </summary>
        [LODThreshold]
        public int LevelOfDetail;
    }
}
