/*
 * A unit's class as a set of UnitClassType flags (a dead hero is Hero and Corpse), or a mask of
 * classes to select. Travels as the byte of its flags.
 */
using System;

namespace Shared.Battle
{
    public struct UnitClassValue : IEquatable<UnitClassValue>
    {
        private readonly UnitClassType mValue;

        public UnitClassValue(UnitClassType value)
        {
            mValue = value;
        }

        public UnitClassType Value { get { return mValue; } }

        /// <summary>
        /// True when this class has any of the given flags.
        /// </summary>
        public bool Matches(UnitClassType type)
        {
            return (mValue & type) != 0;
        }

        /// <summary>
        /// Absolute: the same flags exactly; otherwise any flag in common.
        /// </summary>
        public bool Matches(UnitClassValue other, bool absolute)
        {
            return absolute ? mValue == other.mValue : (mValue & other.mValue) != 0;
        }

        public bool Matches(UnitClassMask mask, bool absolute)
        {
            return Matches(new UnitClassValue((UnitClassType)mask), absolute);
        }

        public bool Equals(UnitClassValue other)
        {
            return mValue == other.mValue;
        }

        public override bool Equals(object obj)
        {
            return obj is UnitClassValue && Equals((UnitClassValue)obj);
        }

        public override int GetHashCode()
        {
            return (int)mValue;
        }

        public static bool operator ==(UnitClassValue a, UnitClassValue b)
        {
            return a.mValue == b.mValue;
        }

        public static bool operator !=(UnitClassValue a, UnitClassValue b)
        {
            return a.mValue != b.mValue;
        }

        public override string ToString()
        {
            return mValue.ToString();
        }
    }
}
