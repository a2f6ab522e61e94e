/*
 * Takes player input for the preview model: a movement direction and a pressed hot key number.
 */
using UnityEngine;

namespace Polygon
{
    public interface IPlayerInputReciever
    {
        void Move(Vector3 direction);

        void PushHotKey(int key);
    }
}
