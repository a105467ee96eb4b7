/*
 * Holds an animation's start and stop times as objects that may be null, together with flags
 * saying whether each time falls in summer time. The AsWinter properties return a time shifted one
 * hour back through DtToWinter when its flag is set. Empty decides whether the range covers any
 * time.
 */
using System;

namespace ObdaRa.Coach.Animation
{
    /// <summary>This class handles with the start and stop time of an animation editor. Both times can be null.</summary>
    public class StartStopTime
    {
        /// <summary>
        /// Expected to hold a DateTime, null or DBNull.Value.
        /// </summary>
        private object startTime;
        private object stopTime;

        /// <summary>
        /// Set by callers; the class never derives them from the dates.
        /// </summary>
        private bool summerTimeStart;
        private bool summerTimeStop;

        public StartStopTime()
        {
			// Empty constructor for de-serialization.
        }

        /// <summary>
        /// Creates a new time range.
        /// </summary>
        /// <param name="startTime">The start time</param>
        /// <param name="stopTime">The stop time</param>
        public StartStopTime(object startTime, object stopTime)
        {
            // The values are not checked, so a start after the stop is accepted and shows up
            // through Empty.
            this.startTime = startTime;
            this.stopTime = stopTime;
        }

        /// <summary>The start time of this animation. Can be null.</summary>
        public object StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        /// <summary>The stop time of this animation. Can be null.</summary>
        public object StopTime
        {
            get { return stopTime; }
            set { stopTime = value; }
        }

		/// <summary>The start time of this animation, expressed in winter time.</summary>
		public object StartTimeAsWinter
		{
			get
			{
				// Null, DBNull and non-summer values come back unchanged; otherwise 14:30 summer
				// time becomes 13:30.
				if (startTime == null || startTime == DBNull.Value || !SummerTimeStart)
					return startTime;
				return DtToWinter((DateTime)startTime, true);
			}
		}

		/// <summary>The stop time of this animation, expressed in winter time.</summary>
		public object StopTimeAsWinter
		{
			get
			{
				if (stopTime == null || stopTime == DBNull.Value || !SummerTimeStop)
					return stopTime;
				return DtToWinter((DateTime)stopTime, true);
			}
		}

        /// <summary>True if this time range is empty.</summary>
        public bool Empty
        {
			get
            {
                // No times specified means empty; only one specified means not empty.
                if ((startTime == null || startTime == DBNull.Value) && (stopTime == null || stopTime == DBNull.Value))
                    return true;
                // Exactly one time set counts as not empty. With both set, a start of 10:00 and a
                // stop of 09:00, or equal times, give an empty range.
                if (startTime == null || startTime == DBNull.Value || stopTime == null || stopTime == DBNull.Value)
                    return false;
                return ((DateTime)startTime) >= ((DateTime)stopTime);
            }
        }

        /// <summary>
        /// If the start time is between winter and summer time it should be set to true.
        /// </summary>
        public bool SummerTimeStart
        {
            get { return summerTimeStart; }
            set { summerTimeStart = value; }
        }

        /// <summary>
        /// If the stop time is between winter and summer time it should be set to true.
        /// </summary>
        public bool SummerTimeStop
        {
            get { return summerTimeStop; }
            set { summerTimeStop = value; }
        }

        /// <summary>
        /// Converts a date time to the other day light saving format.
        /// </summary>
        public static DateTime DtToWinter(DateTime dt, bool summerTime)
        {
			// MinValue and MaxValue are returned unchanged, which also keeps the subtraction from
			// going below MinValue.
			if (dt == DateTime.MinValue || dt == DateTime.MaxValue)
				return dt;

			// Subtract one hour from a summer time value.
			if (!summerTime)
				return dt;
			return dt.Subtract(new TimeSpan(0, 1, 0, 0, 0));
        }
    }
}
