/*
 * Button styling types. The internal interface holds arrays of image and text styles, a current
 * state and three scale setters. It maps a state to the state whose images apply, and it can
 * ignore given graphics. The serializable structs describe one state's sprite, enabled flag and
 * scale, and a text color.
 */
using System;
using UISystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Client.UI.PRITANOR.Buttons
{
    public interface IMYMButtonInternal
    {
        ImageStyle[] Images { get; set; }
        TextStyle[] Texts { get; set; }
        void Refresh();
        void SetState(PRITANORButtonState state);
        PRITANORButtonState State { get; }
        float InitialButtonScale { set; }
        float SelectedButtonScale { set; }
        float PressedButtonScale { set; }
        PRITANORButtonState GetCorrespondingImageState(PRITANORButtonState state);
        bool IgnoresVisibleElement(Graphic graphic);
    }

    public enum PRITANORButtonState
    {
        Normal,
        Pressed,
        Selected,
        Disabled
    }

    [Serializable]
    public struct ImageState
    {
        public Sprite Sprite;
        public bool Enabled;
        /// <summary>
        /// Range makes the Inspector limit Scale to values from 0.5 to 2.
        /// </summary>
        [Range(0.5f, 2)]
        public float Scale;
    }

    [Serializable]
    public struct TextState
    {
        public Color Color;
    }
}
