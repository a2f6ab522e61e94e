/*
 * Chat channel cell kinds, with None as zero.
 */
using UnityEngine;

namespace Client.UI
{
    public enum ChatChannelCellType
    {
        None,
        Global,
        Party,
        Friends,
        Private,
    }
}
