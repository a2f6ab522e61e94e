/*
 * Field-only, non-repeatable property attribute with no data, marking fields as animation keys.
 */
using System;
using UnityEngine;

namespace Client
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class AnimationKeyAttribute : PropertyAttribute
    {
        public AnimationKeyAttribute() { }
    }
}
