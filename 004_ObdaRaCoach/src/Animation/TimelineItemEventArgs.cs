/*
 * Event argument types for timeline events. They all derive from a base that carries the timeline
 * item. The subclasses add a mouse position, a control area with a track and a click time range, a
 * checkbox, or a Handled flag. Every value is fixed in the constructor except Handled, which stays
 * writable after construction.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing;

namespace ObdaRa.Coach.Animation
{
	/// <summary>
	/// TimelineItemEventArgs
	/// </summary>
	public class TimelineItemEventArgs : EventArgs
	{
		/// <summary>
		/// Stored exactly as passed, with no null check, so handlers may receive a null Item.
		/// </summary>
		TimelineItem item;

		/// <summary>
		/// TimelineItemEventArgs Constructor
		/// </summary>
		public TimelineItemEventArgs(TimelineItem item)
		{
			this.item = item;
		}

		/// <summary>
		/// Item
		/// </summary>
		public TimelineItem Item
		{
			get
			{
				return item;
			}
		}
	}

	/// <summary>
	/// TimelineItemMouseEventArgs
	/// </summary>
	public class TimelineItemMouseEventArgs : TimelineItemEventArgs
	{
		/// <summary>
		/// The constructor always overwrites this, so Point.Empty never reaches a reader.
		/// </summary>
		Point mousePosition = Point.Empty;

		/// <summary>
		/// TimelineItemMouseEventArgs Constructor
		/// </summary>
		public TimelineItemMouseEventArgs(TimelineItem item, Point mousePosition)
			: base(item)
		{
			this.mousePosition = mousePosition;
		}

		/// <summary>
		/// MousePosition
		/// </summary>
		public Point MousePosition
		{
			get
			{
				return mousePosition;
			}
		}

	}	// TimelineItemMouseEventArgs

	/// <summary>
	/// TimelineCtrlMouseEventArgs
	/// </summary>
	public class TimelineCtrlMouseEventArgs : TimelineItemEventArgs
	{
		/// <summary>
		/// Stored as passed; the item and track are set independently of the area, and either may
		/// be null.
		/// </summary>
		TimelineCtrlArea area;
		TimelineTrack track;
		/// <summary>
		/// Both bounds come straight from the constructor without any ordering check, so the start
		/// may fall after the end.
		/// </summary>
		DateTime clickBetweenStart = DateTime.MinValue;
		DateTime clickBetweenEnd = DateTime.MinValue;

		/// <summary>
		/// TimelineCtrlMouseEventArgs Constructor
		/// </summary>
		public TimelineCtrlMouseEventArgs(TimelineCtrlArea area, TimelineItem item, TimelineTrack track, DateTime clickBetweenStart, DateTime clickBetweenEnd)
			: base(item)
		{
			this.area = area;
			this.track = track;
			this.clickBetweenStart = clickBetweenStart;
			this.clickBetweenEnd = clickBetweenEnd;
		}

		/// <summary>
		/// Area
		/// </summary>
		public TimelineCtrlArea Area
		{
			get
			{
				return area;
			}
		}

		/// <summary>
		/// Track
		/// </summary>
		public TimelineTrack Track
		{
			get
			{
				return track;
			}
		}

		/// <summary>
		/// ClickBetweenStart
		/// </summary>
		public DateTime ClickBetweenStart
		{
			get
			{
				return clickBetweenStart;
			}
		}

		/// <summary>
		/// ClickBetweenEnd
		/// </summary>
		public DateTime ClickBetweenEnd
		{
			get
			{
				return clickBetweenEnd;
			}
		}

	}

	/// <summary>
	/// TimelineItemCheckBoxEventArgs
	/// </summary>
	public class TimelineItemCheckBoxEventArgs : TimelineItemEventArgs
	{
		/// <summary>
		/// Kept alongside the item so handlers receive both the checkbox and the item it belongs
		/// to.
		/// </summary>
		TimeLineCheckbox checkBox;

		/// <summary>
		/// TimelineItemCheckBoxEventArgs Constructor
		/// </summary>
		public TimelineItemCheckBoxEventArgs(TimelineItem item, TimeLineCheckbox checkBox)
			: base(item)
		{
			this.checkBox = checkBox;
		}

		/// <summary>
		/// CheckBox
		/// </summary>
		public TimeLineCheckbox CheckBox
		{
			get
			{
				return checkBox;
			}
		}

	}	// TimelineItemCheckBoxEventArgs

	/// <summary>
	/// TimelineEventArgs
	/// </summary>
	public class TimelineEventArgs : TimelineItemEventArgs
	{
		/// <summary>
		/// The only mutable state in these types; it starts false and holds whatever a handler last
		/// writes.
		/// </summary>
		bool handled;

		/// <summary>
		/// TimelineEventArgs Constructor
		/// </summary>
		public TimelineEventArgs(TimelineItem item) : base(item)
		{
		}

		/// <summary>
		/// Handled
		/// </summary>
		public bool Handled
		{
			get
			{
				return handled;
			}
			set
			{
				handled = value;
			}
		}

	}	// TimelineEventArgs

}	// namespace ObdaRa.Coach.Animation
