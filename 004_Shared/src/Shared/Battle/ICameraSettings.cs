/*
 * Four read-only camera float settings: PrAlpha, PrBeta, PrDistance and PrFOV, and whether the
 * camera turns 180 degrees for the second team (PrFlipForOtherTeam).
 */
using System.Xml.Serialization;

namespace Shared.Battle
{
	public interface ICameraSettings
	{
		float PrAlpha { get; }
		float PrBeta { get; }
		float PrDistance { get; }
		float PrFOV { get; }
		bool PrFlipForOtherTeam { get; }
	}
}
