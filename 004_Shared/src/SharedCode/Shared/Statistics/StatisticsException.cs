/*
 * Exception type for statistics failures, whose three standard constructors pass the message and
 * inner exception to Exception.
 */
using System;

namespace SharedCode.Shared.Statistics
{
    public class StatisticsException : Exception
    {
        public StatisticsException() { }
        public StatisticsException(string message) : base(message) { }
        public StatisticsException(string message, Exception inner) : base(message, inner) { }
    }
}
