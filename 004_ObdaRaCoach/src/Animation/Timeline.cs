/*
 * Holds an ordered list of tracks, finds tracks and items across them, and works out the uncovered
 * parts of a time window. Lookups scan the tracks in the order they were added and return the
 * first match, or null or -1 when there is none. StartTime and StopTime return a boxed DateTime or
 * null. GetGaps is static: it sorts items by start, merges overlapping ones and reports the holes
 * between them. Before comparing, it passes each time through DtToWinter together with that time's
 * summer-time flag.
 */
using System;
using System.Collections;

namespace ObdaRa.Coach.Animation
{
    /// <summary>
    /// Collection of timeline tracks.
    /// </summary>
    public class Timeline
    {
        public Timeline()
        {
        }

        /// <summary>
        /// Gets the track at the specified index.
        /// </summary>
        public TimelineTrack this[int index]
        {
            get { return GetTrack(index); }
        }

        /// <summary>
        /// Gets a value indicating whether this timeline is empty.
        /// </summary>
        public bool Empty
        {
            get { return arTrack.Count == 0; }
        }

        /// <summary>
        /// Gets number of tracks in this timeline.
        /// </summary>
        public int TrackCount
        {
            get { return arTrack.Count; }
        }

        /// <summary>
        /// Earliest start over all tracks, skipping tracks whose start is null, and null when no
        /// track has one; for starts 9:00, null and 8:30 it returns 8:30.
        /// </summary>
        public object StartTime
        {
            get
            {
                object time = null;
                object thisTime;
                int trackCount = TrackCount;
                for (int n = 0; n < trackCount; n++)
                {
                    thisTime = GetTrack(n).StartTime;
                    if (thisTime != null)
                    {
                        if (time == null || ((DateTime)thisTime) < ((DateTime)time))
                        {
                            time = thisTime;
                        }
                    }
                }

                return time;
            }
        }

        /// <summary>
        /// Latest stop over all tracks, skipping null stops, and null when no track has one.
        /// </summary>
        public object StopTime
        {
            get
            {
                object time = null;
                object thisTime;
                int trackCount = TrackCount;
                for (int n = 0; n < trackCount; n++)
                {
                    thisTime = GetTrack(n).StopTime;
                    if (thisTime != null)
                    {
                        if (time == null || ((DateTime)thisTime) > ((DateTime)time))
                        {
                            time = thisTime;
                        }
                    }
                }

                return time;
            }
        }

        /// <summary>
        /// Clears timeline.
        /// </summary>
        public void Clear()
        {
            arTrack.Clear();
        }

        public void AddTrack(TimelineTrack track)
        {
            arTrack.Add(track);
        }

        /// <summary>
        /// Removes specified track from the timeline.
        /// </summary>
        /// <param name="track">Track to be removed.</param>
        public void RemoveTrack(TimelineTrack track)
        {
            // The track is emptied even when it is not in this timeline, in which case Remove does
            // nothing.
            track.Clear();
            arTrack.Remove(track);
        }

        /// <summary>
        /// gets track from the timeline based on its index in the timeline.
        /// </summary>
        /// <param name="index">Index of the track we want to get from the timeline.</param>
        /// <returns>Track with the demanded index in the timeline, null if the track is not found.</returns>
        public TimelineTrack GetTrack(int index)
        {
            // Out-of-range indexes, negative ones included, give null instead of an exception; the
            // indexer relies on this too.
            if ((index < 0) || (index >= arTrack.Count))
            {
                return null;
            }
            else
            {
                return (TimelineTrack)arTrack[index];
            }
        }

        public TimelineTrack FindTrackByType(int type)
        {
            TimelineTrack track;
            int trackCount = this.TrackCount;
            for (int n = 0; n < trackCount; n++)
            {
                track = (TimelineTrack)arTrack[n];
                if (track.Type == type)
                {
                    return track;
                }
            }
            return null;
        }

        public TimelineTrack FindTrackByTag(object tag)
        {
            TimelineTrack track;
            int trackCount = this.TrackCount;
            for (int n = 0; n < trackCount; n++)
            {
                track = (TimelineTrack)arTrack[n];
                // Compares with == on object, so a tag matches only when it is the same reference,
                // unlike FindItemByTag.
                if (track.Tag == tag)
                {
                    return track;
                }
            }
            return null;
        }

        public TimelineTrack FindTrackWithItem(TimelineItem item)
        {
            int index = FindTrackIndexWithItem(item);
            if (index < 0)
            {
                return null;
            }
            return this[index];
        }

        public int FindTrackIndexWithItem(TimelineItem item)
        {
            TimelineTrack track;
            int trackCount = this.TrackCount;
            for (int n = 0; n < trackCount; n++)
            {
                track = (TimelineTrack)arTrack[n];
                if (track.HasItem(item))
                {
                    return n;
                }
            }
            return -1;
        }

        public TimelineItem FindItemByTag(object Tag)
        {
            TimelineTrack track;
            TimelineItem item;
            int trackCount = this.TrackCount;
            for (int n = 0; n < trackCount; n++)
            {
                track = (TimelineTrack)arTrack[n];
                int itemCount = track.ItemCount;
                for (int i = 0; i < itemCount; i++)
                {
                    item = track.GetItem(i);
                    // Calls Equals on each item's tag, so equal values match even when they are
                    // not the same reference.
                    if (item.Tag.Equals(Tag))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        public bool HasItem(TimelineItem item)
        {
            int trackCount = this.TrackCount;
            for (int n = 0; n < trackCount; n++)
            {
                if (((TimelineTrack)arTrack[n]).HasItem(item))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets item identical to the supplied item.
        /// </summary>
        /// <param name="item">Source item.</param>
        /// <returns>Any item from the timeline which is completely identical to the source item.</returns>
        /// <remarks>Byte by byte compare, returns any equal item from the timeline (does not have to be THE item).</remarks>
        public TimelineItem FindIdenticalItem(TimelineItem item)
        {
            TimelineItem otherItem = null;
            int trackCount = this.TrackCount;
            for (int n = 0; n < trackCount; n++)
            {
                // Tracks are asked in order, and the first non-null answer ends the search.
                otherItem = ((TimelineTrack)arTrack[n]).FindIdenticalItem(item);
                if (otherItem != null)
                {
                    break;
                }
            }
            return otherItem;
        }

        public void UpdateGapItems()
        {
            // Covers the whole DateTime range, so every gap item on every track is updated.
            UpdateGapItems(DateTime.MinValue, DateTime.MaxValue);
        }

        public void UpdateGapItems(DateTime dtFrom, DateTime dtTo)
        {
            for (int i = 0; i < arTrack.Count; i++)
            {
                TimelineTrack track = (TimelineTrack)arTrack[i];
                track.UpdateGapItems(dtFrom, dtTo);
            }
        }

        public static ArrayList GetGaps(ArrayList arTimelineItem, DateTime dtFrom, DateTime dtTo)
        {
            // Treats both bounds as winter time and ignores the items' summer-time flags.
            return GetGaps(arTimelineItem, dtFrom, false, dtTo, false, true);
        }

        public static ArrayList GetGaps(ArrayList arTimelineItem, DateTime dtFrom, bool summerTimeFrom, DateTime dtTo, bool summerTimeTo, bool ignoreSummerWinterTime)
        {
            // A null or empty list yields no gaps at all, while a non-empty list whose items all
            // miss the window yields one gap spanning it.
            if (arTimelineItem == null || arTimelineItem.Count == 0)
            {
                return new ArrayList();
            }

            DateTime dtFromWinter = StartStopTime.DtToWinter(dtFrom, summerTimeFrom);
            DateTime dtToWinter = StartStopTime.DtToWinter(dtTo, summerTimeTo);
            SortedList arStart = new SortedList();
            for (int i = 0; i < arTimelineItem.Count; i++)
            {
                TimelineItem item = (TimelineItem)arTimelineItem[i];
                StartStopTime startStopTime = new StartStopTime();
                // An item without a start begins at the window start, and an item without an end
                // stops at the window end.
                startStopTime.StartTime = item.FromEmpty ? dtFromWinter : item.From;
                startStopTime.StopTime = item.ToEmpty ? dtToWinter : item.To;
                startStopTime.SummerTimeStart = !ignoreSummerWinterTime && item.FromSummerTime;
                startStopTime.SummerTimeStop = !ignoreSummerWinterTime && item.ToSummerTime;

                // Only items that overlap the window are kept, and touching an edge is not enough,
                // so an item ending exactly at dtFrom is dropped.
                if ((DateTime)startStopTime.StopTimeAsWinter > dtFromWinter && (DateTime)startStopTime.StartTimeAsWinter < dtToWinter)
                {
                    // The SortedList is keyed by start, so items come out in start order; of items
                    // sharing a start, only the one stopping last is kept.
                    if (arStart.ContainsKey(startStopTime.StartTimeAsWinter))
                    {
                        if ((DateTime)((StartStopTime)arStart[startStopTime.StartTimeAsWinter]).StopTimeAsWinter < (DateTime)startStopTime.StopTimeAsWinter)
                        {
                            arStart[startStopTime.StartTimeAsWinter] = startStopTime;
                        }
                    }
                    else
                    {
                        arStart.Add(startStopTime.StartTimeAsWinter, startStopTime);
                    }
                }
            }

            // dt holds the end of the time covered so far, in its own representation with the
            // summerTime flag, and it is converted with DtToWinter only for comparisons.
            ArrayList arGap = new ArrayList();
            DateTime dt = dtFrom;
            bool summerTime = summerTimeFrom;
            // Example with window 8:00-12:00 and items 9-10, 9-11, 10:30-10:45 and 11:30-13:00:
            // 9-11 replaces 9-10, item 0 gives gap 8-9 and covers to 11, 10:30-10:45 lies inside
            // the covered time and changes nothing, 11:30 gives gap 11-11:30 and covers to 13, and
            // 13 is past 12 so there is no trailing gap.
            for (int i = 0; i < arStart.Count; i++)
            {
                StartStopTime item = (StartStopTime)arStart.GetByIndex(i);
                DateTime dtWinter = StartStopTime.DtToWinter(dt, summerTime);
                if (i > 0)
                {
                    // A hole between the covered end and the next item's start becomes a gap.
                    if (dtWinter < (DateTime)item.StartTimeAsWinter)
                    {
                        StartStopTime var = new StartStopTime(dt, item.StartTime);
                        var.SummerTimeStart = summerTime;
                        var.SummerTimeStop = item.SummerTimeStart;
                        arGap.Add(var);
                    }
                    // Items that end inside the covered time never pull the covered end back.
                    if (dtWinter < (DateTime)item.StopTimeAsWinter)
                    {
                        dt = (DateTime)item.StopTime;
                        summerTime = item.SummerTimeStop;
                    }
                }
                else
                {
                    // The first item sets the covered end outright, and a leading gap is added
                    // only if that item starts after the window start.
                    dt = (DateTime)item.StopTime;
                    summerTime = item.SummerTimeStop;
                    if ((DateTime)item.StartTimeAsWinter > dtFromWinter)
                    {
                        StartStopTime var = new StartStopTime(dtFrom, item.StartTime);
                        var.SummerTimeStart = summerTimeFrom;
                        var.SummerTimeStop = item.SummerTimeStart;
                        arGap.Add(var);
                    }
                }
            }
            // Anything left between the covered end and the window end is a trailing gap; an item
            // running past dtTo leaves none.
            if (StartStopTime.DtToWinter(dt, summerTime) < dtToWinter)
            {
                StartStopTime var = new StartStopTime(dt, dtTo);
                var.SummerTimeStart = summerTime;
                var.SummerTimeStop = summerTimeTo;
                arGap.Add(var);
            }
            return arGap;
        }

        /// <summary>
        /// Array of tracks.
        /// </summary>
        private ArrayList arTrack = new ArrayList();
    }
}
