using System;

namespace ProtoBuf
{
    /// <summary>
    /// The scale of the stored TimeSpan data
    /// </summary>
    internal enum TimeSpanScale
    {
        /// <summary>
        /// The timespan is specified in days
        /// </summary>
        Days = 0,
        /// <summary>
        /// The timespan is specified in hours
        /// </summary>
        Hours = 1,
        /// <summary>
        /// The timespan is specified in minutes
        /// </summary>
        Minutes = 2,
        /// <summary>
        /// The timespan is specified in seconds
        /// </summary>
        Seconds = 3,
        /// <summary>
        /// The timespan is specified in milliseconds
        /// </summary>
        Milliseconds = 4,
        /// <summary>
        /// The timespan is specified in ticks
        /// </summary>
        Ticks = 5,
        /// <summary>
        /// The timespan is a special value (such as MinValue or MaxValue)
        /// </summary>
        MinMax = 15 // 4 bits allocated on the wire
    }
}
