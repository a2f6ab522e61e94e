/*
 * Finds the Transform anchor of a given type for a unit Id.
 */
using UnityEngine;
using Shared;
using Shared.Battle;
using Shared.Constants;

namespace Client.Visual
{
    public interface IUnitAnchorProvider
    {
        Transform AnchorForUnit(ID<IEntity> unitID, AnchorType anchorType);
    }
}
