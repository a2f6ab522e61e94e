/*
 * Asset holding the thresholds IsDamageIncreased uses to choose the increased look.
 */
using UnityEngine;

namespace Visual
{
    public class FlyOffTextCommonConfig : ScriptableObject
    {
        [Range(0f, 1f)]
        public float maxHealthThreshold = 0.2f;

        public int teamLevelMultiplier = 36;

        public int teamLevelCoefficient = 120;
    }
}
