/*
 * Reports whether a unit's ping was received, together with a Time value.
 */
namespace Shared.Battle.Components
{
	public interface IUnitPingComponent
	{
		bool PingReceived { get; }
		Time Time { get; }
	}
}
