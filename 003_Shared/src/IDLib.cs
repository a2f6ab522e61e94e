/*
 * Gives each kind of entity its own strongly typed numeric identifier in four widths (int, long,
 * short, byte), so ids of different kinds or widths cannot be mixed by accident. A fresh id is
 * drawn from the matching source interface, and a stored id is rebuilt from its raw number with
 * DeserializeFrom. Each width reserves its smallest value as the Invalid sentinel, which ToString
 * reports and the + shift leaves unchanged. Equality, hashing and ordering all compare only the
 * raw number.
 */
using System;

namespace Shared
{
    /// <summary>
    /// T is used by no member. It only makes ID&lt;A&gt; and ID&lt;B&gt; distinct types, so the
    /// typed ==, Equals and CompareTo overloads reject ids of another kind, and Equals(object)
    /// returns false for them because the pattern test fails.
    /// </summary>
    public struct ID<T> : IEquatable<ID<T>>, IComparable<ID<T>>
    {
        /// <summary>
        /// The sentinel is the smallest int. default(ID&lt;T&gt;) holds 0, which is not the
        /// sentinel, so an uninitialised id counts as valid.
        /// </summary>
        public static readonly ID<T> Invalid = new ID<T>(Int32.MinValue);

        private readonly int id;

        private ID(int id)
        {
            this.id = id;
        }

        /// <summary>
        /// Uniqueness rests entirely on the source, and the returned value is not checked. A source
        /// that returns Int32.MinValue produces an id that is already Invalid.
        /// </summary>
        public ID(IDSource<T> source) : this(source.GenNewId())
        {
        }

        /// <summary>
        /// Returns the raw number, so DeserializeFrom(x.SerializeTo()) == x holds for every value,
        /// including Invalid.
        /// </summary>
        public int SerializeTo()
        {
            return id;
        }

        /// <summary>
        /// Accepts any int, so DeserializeFrom(Int32.MinValue).IsValid is false.
        /// </summary>
        public static ID<T> DeserializeFrom(int id)
        {
            return new ID<T>(id);
        }

        public bool IsValid => id != Invalid.id;

        /// <summary>
        /// An Invalid id stays Invalid whatever the shift, so a failed lookup does not turn into a
        /// real-looking id. A valid id simply adds the shift: 5 + 3 gives 8. Whether int overflow
        /// wraps or throws depends on the build's checked setting, and a shift can land a valid id
        /// on the sentinel.
        /// </summary>
        public static ID<T> operator +(ID<T> id, int shift)
        {
            if (!id.IsValid)
            {
                return id;
            }
            return new ID<T>(id.id + shift);
        }

        public override string ToString()
        {
            // Prints "Invalid" for the sentinel so logs don't show the raw minimum value.
            return id == Invalid.id ? "Invalid" : id.ToString();
        }

        /// <summary>
        /// Compares raw numbers only, matching Equals and GetHashCode.
        /// </summary>
        public static bool operator ==(ID<T> id1, ID<T> id2)
        {
            return id1.id == id2.id;
        }

        public static bool operator !=(ID<T> id1, ID<T> id2)
        {
            return id1.id != id2.id;
        }

        public static bool operator <=(ID<T> id1, ID<T> id2)
        {
            return id1.id <= id2.id;
        }

        public static bool operator >=(ID<T> id1, ID<T> id2)
        {
            return id1.id >= id2.id;
        }

        public static bool operator <(ID<T> id1, ID<T> id2)
        {
            return id1.id < id2.id;
        }

        public static bool operator >(ID<T> id1, ID<T> id2)
        {
            return id1.id > id2.id;
        }

        public override bool Equals(object obj)
        {
            return obj is ID<T> id && Equals(id);
        }

        public bool Equals(ID<T> obj)
        {
            return id == obj.id;
        }

        /// <summary>
        /// The raw int is its own hash, which is consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return id;
        }

        /// <summary>
        /// Orders by raw value, so Invalid sorts before every valid id.
        /// </summary>
        public int CompareTo(ID<T> other)
        {
            return id.CompareTo(other.id);
        }
    }

    /// <summary>
    /// Supplies the raw numbers behind new ids. Within this code, only the ID&lt;T&gt; constructor
    /// calls it.
    /// </summary>
    public interface IDSource<T>
    {
        int GenNewId();
    }

    public struct IDLong<T> : IEquatable<IDLong<T>>, IComparable<IDLong<T>>
    {
        /// <summary>
        /// The sentinel is Int64.MinValue, so default(IDLong&lt;T&gt;) with value 0 is valid.
        /// </summary>
        public static readonly IDLong<T> Invalid = new IDLong<T>(Int64.MinValue);

        private readonly long id;

        private IDLong(long id)
        {
            this.id = id;
        }

        public IDLong(IDLongSource<T> source) : this(source.GenNewId())
        {
        }

        public long SerializeTo()
        {
            return id;
        }

        public static IDLong<T> DeserializeFrom(long id)
        {
            return new IDLong<T>(id);
        }

        public bool IsValid => id != Invalid.id;

        /// <summary>
        /// The int shift is widened to long before the addition.
        /// </summary>
        public static IDLong<T> operator +(IDLong<T> id, int shift)
        {
            if (!id.IsValid)
            {
                return id;
            }
            return new IDLong<T>(id.id + shift);
        }

        public override string ToString()
        {
            return id == Invalid.id ? "Invalid" : id.ToString();
        }

        public static bool operator ==(IDLong<T> id1, IDLong<T> id2)
        {
            return id1.id == id2.id;
        }

        public static bool operator !=(IDLong<T> id1, IDLong<T> id2)
        {
            return id1.id != id2.id;
        }

        public static bool operator <=(IDLong<T> id1, IDLong<T> id2)
        {
            return id1.id <= id2.id;
        }

        public static bool operator >=(IDLong<T> id1, IDLong<T> id2)
        {
            return id1.id >= id2.id;
        }

        public static bool operator <(IDLong<T> id1, IDLong<T> id2)
        {
            return id1.id < id2.id;
        }

        public static bool operator >(IDLong<T> id1, IDLong<T> id2)
        {
            return id1.id > id2.id;
        }

        public override bool Equals(object obj)
        {
            return obj is IDLong<T> id && Equals(id);
        }

        public bool Equals(IDLong<T> obj)
        {
            return id == obj.id;
        }

        public override int GetHashCode()
        {
            // Uses long's hash, which folds the 64 bits into an int, so unequal ids can share a
            // hash.
            return id.GetHashCode();
        }

        public int CompareTo(IDLong<T> other)
        {
            return id.CompareTo(other.id);
        }
    }

    public interface IDLongSource<T>
    {
        long GenNewId();
    }

    public struct IDShort<T> : IEquatable<IDShort<T>>, IComparable<IDShort<T>>
    {
        /// <summary>
        /// The sentinel is Int16.MinValue, so default(IDShort&lt;T&gt;) with value 0 is valid.
        /// </summary>
        public static readonly IDShort<T> Invalid = new IDShort<T>(Int16.MinValue);

        private readonly short id;

        private IDShort(short id)
        {
            this.id = id;
        }

        public IDShort(IDShortSource<T> source) : this(source.GenNewId())
        {
        }

        public short SerializeTo()
        {
            return id;
        }

        public static IDShort<T> DeserializeFrom(short id)
        {
            return new IDShort<T>(id);
        }

        public bool IsValid => id != Invalid.id;

        public static IDShort<T> operator +(IDShort<T> id, int shift)
        {
            if (!id.IsValid)
            {
                return id;
            }
            // The addition is done in int and then cast to short. In an unchecked context the cast
            // keeps the low 16 bits, so 32767 + 1 becomes -32768, the Invalid sentinel.
            return new IDShort<T>((short)(id.id + shift));
        }

        public override string ToString()
        {
            return id == Invalid.id ? "Invalid" : id.ToString();
        }

        public static bool operator ==(IDShort<T> id1, IDShort<T> id2)
        {
            return id1.id == id2.id;
        }

        public static bool operator !=(IDShort<T> id1, IDShort<T> id2)
        {
            return id1.id != id2.id;
        }

        public static bool operator <=(IDShort<T> id1, IDShort<T> id2)
        {
            return id1.id <= id2.id;
        }

        public static bool operator >=(IDShort<T> id1, IDShort<T> id2)
        {
            return id1.id >= id2.id;
        }

        public static bool operator <(IDShort<T> id1, IDShort<T> id2)
        {
            return id1.id < id2.id;
        }

        public static bool operator >(IDShort<T> id1, IDShort<T> id2)
        {
            return id1.id > id2.id;
        }

        public override bool Equals(object obj)
        {
            return obj is IDShort<T> id && Equals(id);
        }

        public bool Equals(IDShort<T> obj)
        {
            return id == obj.id;
        }

        public override int GetHashCode()
        {
            // The short widens to int, so equal ids hash equally.
            return id;
        }

        public int CompareTo(IDShort<T> other)
        {
            return id.CompareTo(other.id);
        }
    }

    public interface IDShortSource<T>
    {
        short GenNewId();
    }

    public struct IDByte<T> : IEquatable<IDByte<T>>, IComparable<IDByte<T>>
    {
        /// <summary>
        /// Unlike the other widths, the byte sentinel is 0. That makes default(IDByte&lt;T&gt;)
        /// Invalid, and a source returning 0 yields an Invalid id.
        /// </summary>
        public static readonly IDByte<T> Invalid = new IDByte<T>(Byte.MinValue);

        private readonly byte id;

        private IDByte(byte id)
        {
            this.id = id;
        }

        public IDByte(IDByteSource<T> source) : this(source.GenNewId())
        {
        }

        public byte SerializeTo()
        {
            return id;
        }

        public static IDByte<T> DeserializeFrom(byte id)
        {
            return new IDByte<T>(id);
        }

        public bool IsValid => id != Invalid.id;

        public static IDByte<T> operator +(IDByte<T> id, int shift)
        {
            if (!id.IsValid)
            {
                return id;
            }
            // The byte cast wraps in an unchecked context, so 255 + 1 or 1 + (-1) both give 0,
            // which is Invalid.
            return new IDByte<T>((byte)(id.id + shift));
        }

        public override string ToString()
        {
            return id == Invalid.id ? "Invalid" : id.ToString();
        }

        public static bool operator ==(IDByte<T> id1, IDByte<T> id2)
        {
            return id1.id == id2.id;
        }

        public static bool operator !=(IDByte<T> id1, IDByte<T> id2)
        {
            return id1.id != id2.id;
        }

        public static bool operator <=(IDByte<T> id1, IDByte<T> id2)
        {
            return id1.id <= id2.id;
        }

        public static bool operator >=(IDByte<T> id1, IDByte<T> id2)
        {
            return id1.id >= id2.id;
        }

        public static bool operator <(IDByte<T> id1, IDByte<T> id2)
        {
            // Byte comparison is unsigned, so Invalid (0) still sorts before every valid id.
            return id1.id < id2.id;
        }

        public static bool operator >(IDByte<T> id1, IDByte<T> id2)
        {
            return id1.id > id2.id;
        }

        public override bool Equals(object obj)
        {
            return obj is IDByte<T> id && Equals(id);
        }

        public bool Equals(IDByte<T> obj)
        {
            return id == obj.id;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public int CompareTo(IDByte<T> other)
        {
            return id.CompareTo(other.id);
        }
    }

    public interface IDByteSource<T>
    {
        byte GenNewId();
    }
}
