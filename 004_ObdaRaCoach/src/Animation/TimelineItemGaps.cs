/*
 * A timeline entry drawn in dark grey with no name that reports itself as a gap item, so the
 * timeline can treat it differently.
 */
using System;
using System.Drawing;

namespace ObdaRa.Coach.Animation
{
	public class TimelineItemGaps: TimelineItem
	{
		public TimelineItemGaps() : base()
		{
            Color = Color.FromArgb( 35, 35, 35 );
            SelColor = Color.FromArgb( 85, 85, 85 );

			TextColor = Color.Black;
			TextSelColor = Color.Black;
			Name = String.Empty;
		}

		/// <summary>
		/// Copies colours, name and times but not SelColorBorder, Type or the summer-time flags;
		/// the empty flags are restored after the setters clear them.
		/// </summary>
		public override TimelineItem Copy()
		{
			TimelineItem itemTmp = new TimelineItemGaps();

			itemTmp.Color = Color;
			itemTmp.SelColor = SelColor;
			itemTmp.SelColorNoFocus = SelColorNoFocus;
			itemTmp.TextColor = TextColor;
			itemTmp.TextSelColor = TextSelColor;
			itemTmp.Name = Name;
			itemTmp.From = From;
			itemTmp.FromEmpty = FromEmpty;
			itemTmp.To = To;
			itemTmp.ToEmpty = ToEmpty;

			return itemTmp;
		}

		public override bool IsGapItem()
		{
			return true;
		}
    }
}
