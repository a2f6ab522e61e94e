/*
 * Returns the unit hit by a ray.
 */
using UnityEngine;
using Shared.Battle;

namespace Client.Visual
{
    public interface IUnitRaycaster
    {
        IUnit Raycast(Ray r);
    }
}
