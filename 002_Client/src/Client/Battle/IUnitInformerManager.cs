/*
 * Registers and clears per-unit informer callbacks, and triggers their data updates for one unit
 * or for every registered unit.
 */
using Shared;
using Shared.Battle;
using System;
using static Client.Battle.Untrusted;

namespace Client.Battle
{
    public interface IUnitInformerManager
    {
        void RegistrateInformer(ID<IEntity> unitId, Action<IUnitInformer> callback);
        void ClearInformer(ID<IEntity> unitId, Action<IUnitInformer> callback);
        void ClearInformer(ID<IEntity> unitId);
        void ClearAllInformers();

        void CallUpdateUnitData(ID<IEntity> unitId);
        void CallUpdateAllUnitData();
    }
}
