/*
 * Delegates of the TimelineCtrl events and the two enumerations their arguments carry: the
 * visibility checkbox of a timeline item that was clicked, and the area of the control that was
 * right-clicked.
 */
using System;

namespace ObdaRa.Coach.Animation
{
	/// <summary>
	/// The visibility checkboxes of a timeline item: the item itself and its path, before, during
	/// and after its sequence. None means no checkbox.
	/// </summary>
	public enum TimeLineCheckbox
	{
		None,
		VisibleBefore,
		Visible,
		VisibleAfter,
		PathVisibleBefore,
		PathVisible,
		PathVisibleAfter,
	}

	/// <summary>
	/// The parts of the TimelineCtrl: the ruler on top, the track names on the left and the
	/// tracks.
	/// </summary>
	public enum TimelineCtrlArea
	{
		Ruler,
		Label,
		Tracks,
	}

	/// <summary>
	/// An item is about to be selected; a handler may set Handled to keep the old selection.
	/// </summary>
	public delegate void TimelineEventHandler(object sender, TimelineEventArgs e);

	public delegate void TimelineItemEventHandler(object sender, TimelineItemEventArgs e);

	public delegate void TimelineItemMouseEventHandler(object sender, TimelineItemMouseEventArgs e);

	public delegate void TimelineItemCheckBoxEventHandler(object sender, TimelineItemCheckBoxEventArgs e);

	public delegate void TimelineCtrlMouseEventHandler(object sender, TimelineCtrlMouseEventArgs e);
}
