/*
 * Four read-only camera float settings: PrAlpha, PrBeta, PrDistance and PrFOV.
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
	}
}
