/*
 * Holds an amount in four currencies (hard, soft, uncom, rare) as plain ints, with component-wise
 * comparisons, arithmetic that returns new instances, and binary serialization of the four fields
 * in a fixed order. Add, Sub and Multiply read this instance's fields directly but the argument's
 * virtual properties, so a subclass overriding the properties only changes results when passed as
 * the argument.
 */
using SharedCode.Shared.Statistics.Attributes;

namespace Shared.Meta
{
    public class Currencies : BinarySerializer.IDataStruct, ICurrencies
    {
        public const string GEMS = "Gems";
        public const string COINS = "Coins";
        public const string HARD = "Hard";
        public const string SOFT = "Soft";
        public const string UNCOM = "Uncom";
        public const string RARE = "Rare";

        protected int _hardValue;
        protected int _softValue;
        protected int _uncomValue;
        protected int _rareValue;

        /// <summary>
        /// Builds a new all-zero instance on every access, so a caller that mutates it cannot
        /// change what others get.
        /// </summary>
        public static Currencies Zero { get { return new Currencies(); } }

        public Currencies() { }

        public Currencies( int hard, int soft, int uncom, int rare )
        {
            _hardValue = hard;
            _softValue = soft;
            _uncomValue = uncom;
            _rareValue = rare;
        }

        /// <summary>
        /// Copies the four values once; later changes to other are not seen here.
        /// </summary>
        public Currencies( ICurrencies other )
        {
            _hardValue = other.HardValue;
            _softValue = other.SoftValue;
            _uncomValue = other.UncomValue;
            _rareValue = other.RareValue;
        }

        [StatisticsDataItem("gems")]
        public virtual int HardValue
        {
            get { return _hardValue; }
            set { _hardValue = value; }
        }

        [StatisticsDataItem("coins")]
        public virtual int SoftValue
        {
            get { return _softValue; }
            set { _softValue = value; }
        }

        [StatisticsDataItem("uncom")]
        public virtual int UncomValue
        {
            get { return _uncomValue; }
            set { _uncomValue = value; }
        }

        [StatisticsDataItem("rare")]
        public virtual int RareValue
        {
            get { return _rareValue; }
            set { _rareValue = value;}
        }

        public bool IsZero()
        {
            return _hardValue == 0 && _softValue == 0
                && _uncomValue == 0 && _rareValue == 0;
        }

        /// <summary>
        /// True only when at least one value is non-zero and none is negative; an all-zero amount
        /// is neither positive nor negative.
        /// </summary>
        public bool IsPositive()
        {
            return !IsZero()
                && _hardValue >= 0 && _softValue >= 0
                && _uncomValue >= 0 && _rareValue >= 0;
        }

        /// <summary>
        /// Any mix containing a negative counts as negative, e.g. (5, -1, 0, 0) is not zero and not
        /// positive, so this returns true.
        /// </summary>
        public bool IsNegative()
        {
            return !IsZero() && !IsPositive();
        }

        public virtual void SetZero()
        {
            _hardValue = 0;
            _softValue = 0;
            _uncomValue = 0;
            _rareValue = 0;
        }

        /// <summary>
        /// Comparison is per component, so two amounts can be incomparable: (1,0,0,0) against
        /// (0,1,0,0) gives false here and in IsGreaterOrEqualThan.
        /// </summary>
        public bool IsLessOrEqualThan( ICurrencies other )
        {
            return HardValue <= other.HardValue && SoftValue <= other.SoftValue
                && UncomValue <= other.UncomValue && RareValue <= other.RareValue;
        }

        public bool IsGreaterOrEqualThan( ICurrencies other )
        {
            return HardValue >= other.HardValue && SoftValue >= other.SoftValue
                && UncomValue >= other.UncomValue && RareValue >= other.RareValue;
        }

        /// <summary>
        /// Leaves this instance unchanged; Sub works the same way.
        /// </summary>
        public Currencies Add( ICurrencies value )
        {
            return new Currencies( _hardValue + value.HardValue, _softValue + value.SoftValue,
                        _uncomValue + value.UncomValue, _rareValue + value.RareValue);
        }

        public Currencies Sub( ICurrencies value )
        {
            return new Currencies( _hardValue - value.HardValue, _softValue - value.SoftValue,
                        _uncomValue - value.UncomValue, _rareValue - value.RareValue);
        }

        /// <summary>
        /// Each value scaled and rounded to the nearest whole amount.
        /// </summary>
        public Currencies Multiply( float value )
        {
            // Math.Round rounds midpoints to even by default: 0.5f * 5 = 2.5 becomes 2, while 0.5f
            // * 7 = 3.5 becomes 4.
            return new Currencies( (int)System.Math.Round(value * _hardValue), (int)System.Math.Round(value * _softValue),
                        (int)System.Math.Round(value * _uncomValue), (int)System.Math.Round(value * _rareValue));
        }

        public Currencies Multiply( int value )
        {
            return new Currencies( value * _hardValue, value * _softValue, 
                        value * _uncomValue, value * _rareValue);
        }

        /// <summary>
        /// Only the int-on-the-left form is declared; it delegates to Multiply(int).
        /// </summary>
        public static Currencies operator *( int mult, Currencies p )
        {
            return p.Multiply( mult );
        }

        /// <summary>
        /// The order hard, soft, uncom, rare is the binary layout, so reordering these calls
        /// changes the format of stored data.
        /// </summary>
        public virtual bool Serialize( BinarySerializer.IBinarySerializer dst )
        {
            dst.Add( ref _hardValue );
            dst.Add( ref _softValue );
            dst.Add( ref _uncomValue );
            dst.Add( ref _rareValue );

            return true;
        }
    }
}
