/*
 * Hands out billboard slots: allocates several of one type, acquires one by id, and refreshes one.
 */
using System.Collections.Generic;

namespace PlanarBillboardSet
{
    public interface IEngineHandler
    {
        List<int> AllocateNewSlots(int typeId, int count);
        Billboard AcquireSlot(int slotId);
        void RefreshSlot(int slot);
    }
}
