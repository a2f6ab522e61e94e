/*
 * Contract for writing one Int16 into a byte buffer at a start position, returning an int.
 */
using System;

namespace  Shared.BinarySerializer.TypeWriters
{
    //---------------------------------- short
    interface IShortWriter
    {
        int write(byte[] buffer, int startPos, Int16 value);
    }
}
