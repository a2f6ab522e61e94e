/*
 * Cards on the home screen, numbered from zero in declared order.
 */
using Shared.CommonData;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public enum HomeScreenCard
    {
        PVPSolo = 0,
        PVPParty,
        Practice,
        Campaign,
        Artifacts
    }
}
