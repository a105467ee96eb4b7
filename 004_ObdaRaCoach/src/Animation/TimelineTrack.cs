/*
 * One row of a timeline: an ordered list of items (bars) with a name, an image, a tag and a type
 * for the row, the minimum and maximum height the control may draw it with, and the item drawn on
 * top. Items keep the order they were added in, which is also the order the control paints them.
 * Index lookups outside the list give null, like Timeline.GetTrack. Gap items (TimelineItemGaps)
 * fill the uncovered parts of a time window and are left out of the range queries, so they never
 * block moving or resizing a bar.
 */
using System;
using System.Collections;
using System.Drawing;

namespace ObdaRa.Coach.Animation
{
	/// <summary>
	/// A track of the timeline.
	/// </summary>
	public class TimelineTrack
	{
		public TimelineTrack()
		{
		}

		/// <summary>
		/// Gets the item at the specified index, or null.
		/// </summary>
		public TimelineItem this[int index]
		{
			get { return GetItem(index); }
		}

		/// <summary>
		/// Gets a value indicating whether this track holds no item.
		/// </summary>
		public bool Empty
		{
			get { return arItem.Count == 0; }
		}

		public int ItemCount
		{
			get { return arItem.Count; }
		}

		public string Name
		{
			get { return name; }
			set { name = (value == null) ? string.Empty : value; }
		}

		/// <summary>
		/// Drawn in the track name column above the name.
		/// </summary>
		public Image Image
		{
			get { return image; }
			set { image = value; }
		}

		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		public int Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// The height the track needs; the control adds a share of any spare room to it, up to
		/// MaxHeight.
		/// </summary>
		public int Height
		{
			get { return minHeight; }
		}

		public int MaxHeight
		{
			get { return maxHeight; }
		}

		/// <summary>
		/// A maximum below the minimum is raised to the minimum.
		/// </summary>
		public void SetMinMaxHeight(int minHeight, int maxHeight)
		{
			this.minHeight = minHeight;
			this.maxHeight = Math.Max(minHeight, maxHeight);
		}

		/// <summary>
		/// Number of sub-tracks the items are spread over: one more than the highest sub-track of
		/// any item, and at least 1.
		/// </summary>
		public int SubTrackCount
		{
			get
			{
				int count = 1;
				foreach (TimelineItem item in arItem)
				{
					if (item.GetSubTrack() + 1 > count)
						count = item.GetSubTrack() + 1;
				}
				return count;
			}
		}

		/// <summary>
		/// The item painted last, so it stays visible over overlapping items; the control sets it
		/// to the selected item. Removing the item clears it.
		/// </summary>
		public TimelineItem TopItem
		{
			get { return topItem; }
			set { topItem = value; }
		}

		/// <summary>
		/// Earliest start of the items that have one, boxed, or null when none has.
		/// </summary>
		public object StartTime
		{
			get
			{
				object time = null;
				foreach (TimelineItem item in arItem)
				{
					if (item.IsGapItem() || item.FromEmpty)
						continue;
					if (time == null || item.From < (DateTime)time)
						time = item.From;
				}
				return time;
			}
		}

		/// <summary>
		/// Latest end of the items that have one, boxed, or null when none has.
		/// </summary>
		public object StopTime
		{
			get
			{
				object time = null;
				foreach (TimelineItem item in arItem)
				{
					if (item.IsGapItem() || item.ToEmpty)
						continue;
					if (time == null || item.To > (DateTime)time)
						time = item.To;
				}
				return time;
			}
		}

		public void AddItem(TimelineItem item)
		{
			arItem.Add(item);
		}

		public void RemoveItem(TimelineItem item)
		{
			arItem.Remove(item);
			if (topItem == item)
				topItem = null;
		}

		public void Clear()
		{
			arItem.Clear();
			topItem = null;
		}

		public bool HasItem(TimelineItem item)
		{
			return arItem.Contains(item);
		}

		/// <summary>
		/// Index of the item in this track, or -1.
		/// </summary>
		public int FindItem(TimelineItem item)
		{
			return arItem.IndexOf(item);
		}

		public TimelineItem GetItem(int index)
		{
			if ((index < 0) || (index >= arItem.Count))
				return null;
			return (TimelineItem)arItem[index];
		}

		/// <summary>
		/// The items, gap items excepted, that overlap the span from dtFrom to dtTo. The span is
		/// half-open like TimelineItem.Overlaps, so an item that only touches it is not included.
		/// </summary>
		public ArrayList GetItems(DateTime dtFrom, DateTime dtTo)
		{
			TimelineItem range = new TimelineItem();
			range.SetFromTo(dtFrom, dtTo);

			ArrayList items = new ArrayList();
			foreach (TimelineItem item in arItem)
			{
				if (!item.IsGapItem() && item.Overlaps(range))
					items.Add(item);
			}
			return items;
		}

		/// <summary>
		/// The item whose span contains dt, else the one whose start or end lies closest to it;
		/// null for an empty track. Of several equally near items the first in the track wins.
		/// </summary>
		public TimelineItem FindNearestItem(DateTime dt)
		{
			TimelineItem itemNearest = null;
			TimeSpan spanNearest = TimeSpan.MaxValue;
			foreach (TimelineItem item in arItem)
			{
				TimeSpan span;
				if ((item.FromEmpty || item.From <= dt) && (item.ToEmpty || dt < item.To))
					span = TimeSpan.Zero;
				else if (!item.FromEmpty && dt < item.From)
					span = item.From - dt;
				else
					span = dt - item.To;

				if (itemNearest == null || span < spanNearest)
				{
					itemNearest = item;
					spanNearest = span;
				}
			}
			return itemNearest;
		}

		/// <summary>
		/// The first item of this track that IsIdentical finds equal to the given one, or null.
		/// </summary>
		public TimelineItem FindIdenticalItem(TimelineItem item)
		{
			foreach (TimelineItem itemCur in arItem)
			{
				if (itemCur.IsIdentical(item))
					return itemCur;
			}
			return null;
		}

		/// <summary>
		/// Replaces the gap items that overlap the window from dtFrom to dtTo by new ones that fill
		/// the parts of the window no other item covers (Timeline.GetGaps). A track without items
		/// gets no gap item.
		/// </summary>
		public void UpdateGapItems(DateTime dtFrom, DateTime dtTo)
		{
			TimelineItem range = new TimelineItem();
			range.SetFromTo(dtFrom, dtTo);

			ArrayList items = new ArrayList();
			for (int i = arItem.Count - 1; i >= 0; i--)
			{
				TimelineItem item = (TimelineItem)arItem[i];
				if (!item.IsGapItem())
					items.Insert(0, item);
				else if (item.Overlaps(range))
					RemoveItem(item);
			}

			foreach (StartStopTime gap in Timeline.GetGaps(items, dtFrom, dtTo))
			{
				TimelineItem gapItem = new TimelineItemGaps();
				gapItem.SetFromTo((DateTime)gap.StartTime, (DateTime)gap.StopTime);
				gapItem.FromSummerTime = gap.SummerTimeStart;
				gapItem.ToSummerTime = gap.SummerTimeStop;
				gapItem.Type = type;
				AddItem(gapItem);
			}
		}

		private ArrayList arItem = new ArrayList();
		private string name = string.Empty;
		private Image image;
		private object tag;
		private int type;
		private int minHeight = 20;
		private int maxHeight = int.MaxValue;
		private TimelineItem topItem;
	}
}
