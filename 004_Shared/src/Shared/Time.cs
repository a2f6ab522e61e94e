/*
 * Battle and protocol time, in whole milliseconds (the wire carries each as one int32). Time is a
 * point, DeltaTime a length; a point minus a point is a length, a point plus a length a point.
 * TimeSpan is a stretch of time: where it starts and how long it lasts.
 */
using System;

namespace Shared
{
	/// <summary>
	/// A point in time held as one int of milliseconds; equality, ordering and the hash use only
	/// that int, so two Times with the same count are interchangeable, for example as dictionary
	/// keys.
	/// </summary>
	public struct Time : IComparable<Time>, IEquatable<Time>
	{
		public static readonly Time Zero = new Time(0);
		/// <summary>
		/// Infinity is int.MaxValue, later than every other Time; arithmetic on it is plain int
		/// arithmetic, so in an unchecked context adding a positive DeltaTime wraps it to a
		/// negative count.
		/// </summary>
		public static readonly Time Infinity = new Time(int.MaxValue);

		private readonly int mMilliSeconds;

		/// <summary>
		/// With the constructor private, code outside builds a Time through FromMiliseconds, which
		/// takes any int, negatives included, unchecked.
		/// </summary>
		private Time(int milliSeconds)
		{
			mMilliSeconds = milliSeconds;
		}

		public static Time FromMiliseconds(int milliSeconds)
		{
			return new Time(milliSeconds);
		}

		public int MilliSeconds { get { return mMilliSeconds; } }

		/// <summary>
		/// Exact division by 1000.0: 1500 ms gives 1.5.
		/// </summary>
		public double Seconds { get { return mMilliSeconds / 1000.0; } }

		public static Time Min(Time a, Time b)
		{
			// On a tie both Min and Max return a; the two hold the same int, so which one is
			// returned makes no difference.
			return a.mMilliSeconds <= b.mMilliSeconds ? a : b;
		}

		public static Time Max(Time a, Time b)
		{
			return a.mMilliSeconds >= b.mMilliSeconds ? a : b;
		}

		/// <summary>
		/// Point minus point gives a length, negative when b is later: 3000 ms minus 5000 ms gives
		/// -2000 ms.
		/// </summary>
		public static DeltaTime operator -(Time a, Time b)
		{
			return DeltaTime.FromMiliseconds(a.mMilliSeconds - b.mMilliSeconds);
		}

		public static Time operator +(Time a, DeltaTime b)
		{
			return new Time(a.mMilliSeconds + b.MilliSeconds);
		}

		public static Time operator -(Time a, DeltaTime b)
		{
			return new Time(a.mMilliSeconds - b.MilliSeconds);
		}

		public static bool operator ==(Time a, Time b) { return a.mMilliSeconds == b.mMilliSeconds; }
		public static bool operator !=(Time a, Time b) { return a.mMilliSeconds != b.mMilliSeconds; }
		public static bool operator <(Time a, Time b) { return a.mMilliSeconds < b.mMilliSeconds; }
		public static bool operator >(Time a, Time b) { return a.mMilliSeconds > b.mMilliSeconds; }
		public static bool operator <=(Time a, Time b) { return a.mMilliSeconds <= b.mMilliSeconds; }
		public static bool operator >=(Time a, Time b) { return a.mMilliSeconds >= b.mMilliSeconds; }

		public int CompareTo(Time other) { return mMilliSeconds.CompareTo(other.mMilliSeconds); }
		public bool Equals(Time other) { return mMilliSeconds == other.mMilliSeconds; }
		public override bool Equals(object obj) { return obj is Time && Equals((Time)obj); }
		public override int GetHashCode() { return mMilliSeconds; }
		public override string ToString() { return mMilliSeconds + "ms"; }
	}

	/// <summary>
	/// A signed length in milliseconds; negative lengths are allowed and come out of subtraction
	/// and unary minus.
	/// </summary>
	public struct DeltaTime : IComparable<DeltaTime>, IEquatable<DeltaTime>
	{
		public static readonly DeltaTime Zero = new DeltaTime(0);
		public static readonly DeltaTime OneSec = new DeltaTime(1000);
		public static readonly DeltaTime Max = new DeltaTime(int.MaxValue);

		private readonly int mMilliSeconds;

		private DeltaTime(int milliSeconds)
		{
			mMilliSeconds = milliSeconds;
		}

		public static DeltaTime FromMiliseconds(int milliSeconds)
		{
			return new DeltaTime(milliSeconds);
		}

		public static DeltaTime FromSeconds(double seconds)
		{
			// Rounds to the nearest millisecond, so 0.0004 s gives 0 ms and 0.0006 s gives 1 ms.
			return new DeltaTime((int)Math.Round(seconds * 1000.0));
		}

		public int MilliSeconds { get { return mMilliSeconds; } }

		public double Seconds { get { return mMilliSeconds / 1000.0; } }

		public static DeltaTime operator +(DeltaTime a, DeltaTime b) { return new DeltaTime(a.mMilliSeconds + b.mMilliSeconds); }
		public static DeltaTime operator -(DeltaTime a, DeltaTime b) { return new DeltaTime(a.mMilliSeconds - b.mMilliSeconds); }
		public static DeltaTime operator -(DeltaTime a) { return new DeltaTime(-a.mMilliSeconds); }
		public static DeltaTime operator *(DeltaTime a, int b) { return new DeltaTime(a.mMilliSeconds * b); }
		public static DeltaTime operator *(int a, DeltaTime b) { return new DeltaTime(a * b.mMilliSeconds); }
		/// <summary>
		/// Scaling by a float rounds to the nearest millisecond: 1000 ms times 0.3333f is 333.3,
		/// stored as 333 ms.
		/// </summary>
		public static DeltaTime operator *(DeltaTime a, float b) { return new DeltaTime((int)Math.Round(a.mMilliSeconds * b)); }
		/// <summary>
		/// Integer division truncates toward zero: 1000 ms / 3 gives 333 ms and -1000 ms / 3 gives
		/// -333 ms; a divisor of 0 throws DivideByZeroException.
		/// </summary>
		public static DeltaTime operator /(DeltaTime a, int b) { return new DeltaTime(a.mMilliSeconds / b); }
		/// <summary>
		/// The ratio is computed in float, so a zero divisor gives Infinity or NaN instead of
		/// throwing.
		/// </summary>
		public static float operator /(DeltaTime a, DeltaTime b) { return (float)a.mMilliSeconds / b.mMilliSeconds; }

		public static bool operator ==(DeltaTime a, DeltaTime b) { return a.mMilliSeconds == b.mMilliSeconds; }
		public static bool operator !=(DeltaTime a, DeltaTime b) { return a.mMilliSeconds != b.mMilliSeconds; }
		public static bool operator <(DeltaTime a, DeltaTime b) { return a.mMilliSeconds < b.mMilliSeconds; }
		public static bool operator >(DeltaTime a, DeltaTime b) { return a.mMilliSeconds > b.mMilliSeconds; }
		public static bool operator <=(DeltaTime a, DeltaTime b) { return a.mMilliSeconds <= b.mMilliSeconds; }
		public static bool operator >=(DeltaTime a, DeltaTime b) { return a.mMilliSeconds >= b.mMilliSeconds; }

		public int CompareTo(DeltaTime other) { return mMilliSeconds.CompareTo(other.mMilliSeconds); }
		public bool Equals(DeltaTime other) { return mMilliSeconds == other.mMilliSeconds; }
		public override bool Equals(object obj) { return obj is DeltaTime && Equals((DeltaTime)obj); }
		public override int GetHashCode() { return mMilliSeconds; }
		public override string ToString() { return mMilliSeconds + "ms"; }
	}

	/// <summary>
	/// A stretch of time kept as start plus length, End being derived; inside namespace Shared this
	/// name hides System.TimeSpan, which is why UnixTime spells that one out in full.
	/// </summary>
	public struct TimeSpan : IEquatable<TimeSpan>
	{
		private readonly Time mStart;
		private readonly DeltaTime mLength;

		public TimeSpan(Time start, DeltaTime length)
		{
			mStart = start;
			mLength = length;
		}

		/// <summary>
		/// An end earlier than start gives a negative length, which IsEmpty counts as empty.
		/// </summary>
		public TimeSpan(Time start, Time end)
		{
			mStart = start;
			mLength = end - start;
		}

		/// <summary>
		/// The start is measured back from the end: end 5000 ms with length 2000 ms starts at 3000
		/// ms.
		/// </summary>
		public TimeSpan(DeltaTime length, Time end)
		{
			mStart = end - length;
			mLength = length;
		}

		public Time Start { get { return mStart; } }
		/// <summary>
		/// Recomputed on each call from start and length, so it can never disagree with them.
		/// </summary>
		public Time End { get { return mStart + mLength; } }
		public DeltaTime Length { get { return mLength; } }

		/// <summary>
		/// True for a span of no length.
		/// </summary>
		public bool IsEmpty { get { return mLength.MilliSeconds <= 0; } }

		/// <summary>
		/// Both ends included.
		/// </summary>
		public bool Contains(Time time) { return time >= mStart && time <= End; }

		/// <summary>
		/// The nearest time of the span.
		/// </summary>
		public Time Clamp(Time time) { return Time.Min(Time.Max(time, mStart), End); }

		/// <summary>
		/// The time a fraction t of the way from Start to End (0 gives Start, 1 gives End).
		/// </summary>
		public Time Lerp(float t) { return mStart + mLength * t; }

		/// <summary>
		/// Spans built by different constructors are equal when start and length match: start 0 ms
		/// with end 1000 ms equals start 0 ms with length 1000 ms.
		/// </summary>
		public bool Equals(TimeSpan other) { return mStart == other.mStart && mLength == other.mLength; }
		public override bool Equals(object obj) { return obj is TimeSpan && Equals((TimeSpan)obj); }
		/// <summary>
		/// Combines the two int hashes with the multiplier 31 so that swapping start and length
		/// usually changes the hash.
		/// </summary>
		public override int GetHashCode() { return mStart.GetHashCode() * 31 + mLength.GetHashCode(); }
		/// <summary>
		/// Prints the two ends rather than the length, e.g. "[0ms, 1000ms]".
		/// </summary>
		public override string ToString() { return "[" + mStart + ", " + End + "]"; }
	}
}
