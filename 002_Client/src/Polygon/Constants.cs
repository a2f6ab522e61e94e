/*
 * Holds the fixed strings and numbers of the model preview scene, plus the kinds of UI events it
 * exchanges.
 */
using UnityEngine;

namespace Polygon
{
    public static class Constants
    {
        public const string NonAnimationName = "Non";
		/// <summary>
		/// The {0} placeholder is filled by string.Format, so a name such as Hero gives HeroClass.
		/// </summary>
		public const string ClassNameFormat = "{0}Class";
		public const string FileNameFormat = "Class.cs";
		
        public const float HeroSpeed = 4.0f;
        public const float AnimationSpeed = 1.0f;
        public const string RunAnimationParameter = "Run";
        public const string IdleAnimationParameter = "Idle";
        public const string RunAnimationDefaultSuffix = "_run";
        public const string IdleAnimationDefaultSuffix = "_idle";

        public const string PolygonSceneName = "Polygon.unity";
        
        public const string StatesString = "Blending";
        public const string ClipsString = "Clips";

        public const string OnPreset = "Open Presets";
        public const string OffPreset = "Close Preset";
        
        public const string LobbyCamString = "Lobby camera";

        public const string LobbyPolygonMode = "Lobby";
        public const string DefaultPolygonMode = "Default";

        /// <summary>
        /// Kinds of UI events in the preview scene: return, adding or removing a model, clearing,
        /// and choices of animation, ground, mode, joystick and lobby prefab.
        /// </summary>
        public enum UIEventsTypes
        {
            ReturnButtonClicked,
            AddModelClicked,
            RemoveModelClicked,
            InstantiatePrefabAccepted,
            AnimationTypeChanged,
            ModelSelectAccepted,
            ClearAllClicked,
            AnimationSelected,
            GroundSelected,
            PolygonModeChanged,
            JoystickSelected,
            LobbyPrefabSelected,
        }
    }
}
