/*
 * Post buttons as a flag set, so they can be combined. For example, Delete | Collect equals 1 + 8
 * = 9.
 */
using UnityEngine;

namespace Client.UI
{
    [System.FlagsAttribute]
    public enum PostContentButtons
    {
        None = 0,
        Delete = 1 << 0,
        More = 1 << 1,
        SendBack = 1 << 2,
        Collect = 1 << 3,
        Buy = 1 << 4
    }
}
