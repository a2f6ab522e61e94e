/*
 * Drives a preview model's animations: plays one by name or index, or uses the run and idle
 * shortcuts, lists the animations, and reports changes through OnAnimationChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Polygon
{
    public enum AnimationType
    {
        Clipped,
        Blended,
    }
	
    public interface IAnimationController
    {
        event Action<string> OnAnimationChanged;
        float PlayBackSpeed { get; set; }
        string CurrentAnimation { get; }
        void PlayAnimation(string animation);
        void PlayAnimationByIndex(int index);
        void PlayAnimationRun();
        void PlayAnimationIdle();
        void SetupAnimator();

        List<string> GetAnimationList();
    }
}
