/*
 * Debug data kinds. HeroDPS and GUIDebug are aliases that share values with HeroDps and GUI.
 */
using System;

using Shared.BinarySerializer;

namespace Shared.Battle.DebugBlueprints {
	public enum DebugBlueprintType {
		UnitSpawned,
		UnitKilled,
		HeroDps,
		GUI,
		HeroDPS = HeroDps,
		GUIDebug = GUI,
	}

	public interface IDebugDataHandler : IDataStruct {
		DebugBlueprintType Type { get; }
	}
}
