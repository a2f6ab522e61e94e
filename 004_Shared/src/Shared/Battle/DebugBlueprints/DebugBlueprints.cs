using System;

using Shared.BinarySerializer;

namespace Shared.Battle.DebugBlueprints {
	public enum DebugBlueprintType {
		UnitSpawned,
		UnitKilled,
		HeroDps,
		GUI
	}

	public interface IDebugDataHandler : IDataStruct {
		DebugBlueprintType Type { get; }
	}
}
