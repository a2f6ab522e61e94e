using UnityEngine;
using Client;
using Visual;
using Shared;

namespace Polygon
{
    /// <summary>
    /// Holds the names and paths of the heroes abilities QA scene.
    /// </summary>
    public class AbilityViewer : MonoBehaviour
    {
        public const string SCENE_NAME = "BattleScene_HeroesAbilities";
        /// <summary>
        /// Both paths are built from SCENE_NAME, so renaming the scene changes the scene path and
        /// the map data path together.
        /// </summary>
        public const string SCENE_PATH = "Assets/Scenes/__QA/" + SCENE_NAME + ".unity";
        public const string MAP_DATA_PATH = "Assets/LogicResources/Runtime/Data/MapData/" + SCENE_NAME + ".xml";

        [SerializeField]
        public GameObject UnitsUi;      
    }
}
