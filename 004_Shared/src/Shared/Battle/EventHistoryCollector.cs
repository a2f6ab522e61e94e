/*
 * Records counts of battle events against a time. The single-event overloads pass a count of one
 * to the abstract methods. The void collector throws every add away, and its two time-slice
 * properties only store whatever is set.
 */
namespace Shared.Battle
{
    public abstract class EventHistoryCollector
    {
        public abstract float TimeSliceEnd { get; set; }

        public abstract float TimeSliceLength { get; set; }

        public void AddEventNow()
        {
            AddEventNow(1);
        }

        public void AddEvent(float eventTime)
        {
            AddEvent(eventTime, 1);
        }

        public abstract void AddEventNow(int eventsNumber);

        public abstract void AddEvent(float eventTime, int eventsNumber);
    }

    public sealed class VoidEventHistoryCollector : EventHistoryCollector
    {
        /// <summary>
        /// Both properties are plain auto-properties, so a value set through this shared instance
        /// is seen by every other user of it.
        /// </summary>
        public static readonly VoidEventHistoryCollector Instance = new VoidEventHistoryCollector();

        public VoidEventHistoryCollector()
        {
        }

        #region implemented abstract members of EventHistoryCollector

        public override float TimeSliceEnd { get; set; }

        public override float TimeSliceLength { get; set; }

        public override void AddEventNow(int eventsNumber)
        {
            // ignore
        }

        public override void AddEvent(float eventTime, int eventsNumber)
        {
            // ignore
        }

        #endregion
    }
}
