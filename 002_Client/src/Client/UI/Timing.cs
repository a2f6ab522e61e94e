/*
 * Serializable pair of int fields, second and step, editable in the Inspector.
 */
using System;

namespace Client.UI
{
    [Serializable]
    public struct Timing
    {
        public int second;
        public int step;
    }
}
