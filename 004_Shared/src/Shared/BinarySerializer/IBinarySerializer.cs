/*
 * A single interface for binary serialization in both directions, with isReader telling which way
 * it runs. Every Add takes its value by ref, so one call can either emit the value or overwrite it
 * with what was read. Writing and reading code can therefore share one sequence of Add calls, and
 * that sequence must stay the same on both sides.
 */
using System;
using System.Collections.Generic;

namespace Shared.BinarySerializer {
	public interface IBinarySerializer {
		bool isReader();

		void Add(ref char v);
		void Add(ref bool v);
		void Add(ref byte v);
		void Add(ref sbyte v);
		void Add(ref short v);
		void Add(ref ushort v);
		void Add(ref int v);
		void Add(ref uint v);
		void Add(ref long v);
		void Add(ref ulong v);
		void Add(ref float v);
		void Add(ref double v);
		void Add(ref string v);
		void Add(ref Time v);
		void Add(ref TimeSpan v);
		void Add(ref DeltaTime v);
		void Add(ref Color32 c);
		void Add(ref Geom2d.Vector v);
		void Add(ref Geom2d.Rect r);
		void Add(ref Geom2d.Rotation v);
		void Add(ref Geom3d.Vector3 v);
		void Add<T>(ref ID<T> v);
		/// <summary>
		/// Long ids go through this separately named method rather than an Add overload.
		/// </summary>
		void AddIDLong<T>(ref IDLong<T> v);
		void Add(ref Shared.Battle.Common.AlgorithmID v);
		void Add(ref Shared.Battle.Common.ResourceID v);
		void Add(ref Shared.Battle.BattleTopology.PlayerRole v);
		void Add(ref ByteArray v);

		/// <summary>
		/// Array forms of the scalar overloads above, also passed by ref so a reader can replace
		/// the whole array.
		/// </summary>
		void Add(ref byte[] v);
		void Add(ref bool[] v);
		void Add(ref int[] v);
		void Add(ref uint[] v);
		void Add(ref long[] v);
		void Add(ref ushort[] v);
		void Add(ref short[] v);
		void Add(ref float[] v);
		void Add<T>(ref ID<T>[] v);
		void Add<T>(ref IDLong<T>[] v);
		void Add(ref Time[] v);
		void Add(ref DeltaTime[] v);
		void Add(ref Shared.Battle.Common.AlgorithmID[] v);
		void Add(ref Shared.Battle.Common.ResourceID[] v);
		void Add(ref string[] v);

		/// <summary>
		/// Composite overloads for IDataStruct values, single, array or list; unlike the primitive
		/// overloads they return a bool.
		/// </summary>
		bool Add<T>(ref T v) where T : IDataStruct;
		bool Add<T>(ref T[] v) where T : IDataStruct;
		bool Add<T>(ref List<T> v) where T : IDataStruct;
	}
}
