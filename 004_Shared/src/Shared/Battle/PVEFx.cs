/*
 * Scenario effect placement: prefab path, id, and 3D position, rotation and scale.
 */
using System;
using Geom3d;

namespace Shared.Battle {
	public struct PVEFX {
		public String PathToPrefab;
		public Int32 ID;
		public Vector3 Position;
		public Vector3 Rotation;
		public Vector3 Scale;
	}
}
