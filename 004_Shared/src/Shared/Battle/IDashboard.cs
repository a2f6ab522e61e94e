/*
 * A developer's panel of battle measurements: named parameters (set, averaged, counted, or kept as
 * their range) and named timelines of events.
 */
namespace Shared.Battle
{
	public interface IDashboard
	{
		void SetParam(string name, int value);

		/// <summary>
		/// Adds a sample to the running average of the parameter.
		/// </summary>
		void AvgParam(string name, int value);

		/// <summary>
		/// Adds a sample to the smallest and largest values of the parameter.
		/// </summary>
		void MinMaxParam(string name, float value);

		/// <summary>
		/// Adds to the parameter's total.
		/// </summary>
		void IncParam(string name, int value);

		/// <summary>
		/// The timeline of that name, made on first use.
		/// </summary>
		IDashboardEvent Event(string name);
	}

	/// <summary>
	/// A timeline of events, in seconds of battle time.
	/// </summary>
	public interface IDashboardEvent
	{
		float TimeSliceEnd { get; set; }

		void AddEvent(float time);

		void AddEventNow();

		void AddEventNow(int count);
	}
}
