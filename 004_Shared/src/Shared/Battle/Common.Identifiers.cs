/*
 * Identifiers of static data and resources, as the binary serializer reads and writes them.
 * AlgorithmID names one record of the static-data tables: the table (AlgorithmsType, one byte on
 * the wire) and the record in it (16 bits). ResourceID names one resource record in 16 bits: 5 bits
 * of type and 11 bits of record. Both are mutable structs because the serializer fills them in
 * place with FromRawData; default(...) is Invalid for both, so unset fields read as Invalid.
 */
using System;

namespace Shared.Battle
{
	public abstract partial class Common : Shared.Common
	{
		/// <summary>
		/// The static-data tables an AlgorithmID points into. Invalid (0) marks an unset id.
		/// </summary>
		public enum AlgorithmsType : byte
		{
			Invalid = 0,
			Abilities,
			Actions,
			ActionSets,
			Predicates,
			Impacts,
			DDataSources,
			FatAlgorithms,
			Dispatches,
			Trajectories,
			Constants,
			Strategies,
		}

		/// <summary>
		/// Names the table whose records implement an interface of static data.
		/// </summary>
		[AttributeUsage( AttributeTargets.Interface | AttributeTargets.Class, Inherited = false )]
		public sealed class TrustedStaticDataAttribute : Attribute
		{
			public TrustedStaticDataAttribute( AlgorithmsType type )
			{
				Type = type;
			}

			public AlgorithmsType Type { get; private set; }
		}

		public struct AlgorithmID : IEquatable<AlgorithmID>
		{
			public const int MaxTypeId = ( 1 << 8 ) - 1;
			public const int MaxDataId = ( 1 << 16 ) - 1;

			public static readonly AlgorithmID Invalid = new AlgorithmID();

			private byte mTypeId;
			private ushort mDataId;

			public AlgorithmID( AlgorithmsType type, int dataId )
			{
				DBG.Diagnostics.Assert( dataId >= 0 && dataId <= MaxDataId );
				mTypeId = (byte)type;
				mDataId = (ushort)dataId;
			}

			/// <summary>
			/// Fills the id from what the serializer read: the type byte and the record number,
			/// which comes as a signed 16-bit value and is taken as its 16 low bits.
			/// </summary>
			public void FromRawData( int type, int data )
			{
				mTypeId = (byte)( type & MaxTypeId );
				mDataId = (ushort)( data & MaxDataId );
			}

			public int TypeId { get { return mTypeId; } }
			public int DataId { get { return mDataId; } }
			public AlgorithmsType Type { get { return (AlgorithmsType)mTypeId; } }
			public bool IsValid { get { return mTypeId != (byte)AlgorithmsType.Invalid; } }

			public bool Equals( AlgorithmID other )
			{
				return mTypeId == other.mTypeId && mDataId == other.mDataId;
			}

			public override bool Equals( object obj )
			{
				return obj is AlgorithmID && Equals( (AlgorithmID)obj );
			}

			public override int GetHashCode()
			{
				return ( mTypeId << 16 ) | mDataId;
			}

			public static bool operator ==( AlgorithmID a, AlgorithmID b )
			{
				return a.Equals( b );
			}

			public static bool operator !=( AlgorithmID a, AlgorithmID b )
			{
				return !a.Equals( b );
			}

			public override string ToString()
			{
				return IsValid ? string.Format( "{0}:{1}", Type, mDataId ) : "Invalid";
			}
		}

		public struct ResourceID : IEquatable<ResourceID>
		{
			public const int TypeBits = 5;
			public const int DataBits = 11;
			public const int MaxTypeId = ( 1 << TypeBits ) - 1;
			public const int MaxResDataId = ( 1 << DataBits ) - 1;

			/// <summary>
			/// Type 0 is no resource type, so default(ResourceID) is Invalid.
			/// </summary>
			public static readonly ResourceID Invalid = new ResourceID();

			private ushort mRaw;

			public ResourceID( int typeId, int resDataId )
			{
				DBG.Diagnostics.Assert( typeId >= 0 && typeId <= MaxTypeId && resDataId >= 0 && resDataId <= MaxResDataId );
				mRaw = 0;
				FromRawData( typeId, resDataId );
			}

			/// <summary>
			/// Fills the id from what the serializer read. The reader shifts a signed 16-bit value,
			/// so the type arrives sign-extended for types from 16 up; only its 5 low bits count.
			/// </summary>
			public void FromRawData( int typeId, int resDataId )
			{
				mRaw = (ushort)( ( ( typeId & MaxTypeId ) << DataBits ) | ( resDataId & MaxResDataId ) );
			}

			public int TypeId { get { return mRaw >> DataBits; } }
			public int ResDataId { get { return mRaw & MaxResDataId; } }
			public bool IsValid { get { return TypeId != 0; } }

			public bool Equals( ResourceID other )
			{
				return mRaw == other.mRaw;
			}

			public override bool Equals( object obj )
			{
				return obj is ResourceID && Equals( (ResourceID)obj );
			}

			public override int GetHashCode()
			{
				return mRaw;
			}

			public static bool operator ==( ResourceID a, ResourceID b )
			{
				return a.mRaw == b.mRaw;
			}

			public static bool operator !=( ResourceID a, ResourceID b )
			{
				return a.mRaw != b.mRaw;
			}

			public override string ToString()
			{
				return IsValid ? string.Format( "{0}:{1}", TypeId, ResDataId ) : "Invalid";
			}
		}
	}
}
