/*
 * Marks a property that goes into a statistics record, under the given name or, without one,
 * under the property's own name.
 */
using System;

namespace SharedCode.Shared.Statistics.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class StatisticsDataItemAttribute : Attribute
    {
        public StatisticsDataItemAttribute()
        {
        }

        public StatisticsDataItemAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
