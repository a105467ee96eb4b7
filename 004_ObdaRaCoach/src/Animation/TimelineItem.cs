/*
 * Models one entry on an animation timeline as a time span whose start and end may each be unset,
 * plus display colours, a sub-track, visibility flags and screen rectangles for the drawing code.
 * An open end is recorded twice: as the DateTime.MinValue/MaxValue sentinels and as the
 * FromEmpty/ToEmpty flags, and the overlap logic reads only the flags. The From and To setters
 * keep the span ordered by clamping, so the order in which they are set matters; SetFromTo writes
 * both ends without clamping. Overlaps and GetOverlapping compare two entries, and Copy builds a
 * fresh entry that subclasses override to keep their own type.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace ObdaRa.Coach.Animation
{
	public enum OverlappingStyle
	{
		Alpha,
		Diagonal
	}

	public class TimelineItem
	{
		//TimelineItem Eigenschaften

		private DateTime dtFrom = DateTime.MinValue;
		/// <summary>
		/// MinValue and MaxValue stand for an unset start and end. The Empty property tests these
		/// values, while the emptyDt flags below record whether a setter has run.
		/// </summary>
		private DateTime dtTo = DateTime.MaxValue;
		private bool emptyDtFrom = true;
		private bool emptyDtTo = true;
		private int type;
		private string name = "";
		private Color color = Color.FromArgb( 255, 255, 192 );
		private Color colorSel = Color.FromArgb( 255, 255, 128 );
		/// <summary>
		/// Color.Empty here means no colour has been chosen for the unfocused selection or for its
		/// border.
		/// </summary>
		private Color colorSelNoFocus = Color.Empty;
		private Color colorSelBorder = Color.Empty;
		private Color colorText = Color.FromArgb( 0, 0, 0 );
		private Color colorTextSel = Color.FromArgb( 0, 0, 0 );
		private int subTrack;
		private Color colorOverlapping = Color.Red;
		private OverlappingStyle overlappingAreaStyle = OverlappingStyle.Diagonal;
		/// <summary>
		/// When true, the To setter accepts an end earlier than the start; the From setter ignores
		/// this flag.
		/// </summary>
		private bool allowToSmallerFrom;
        private bool fromSummerTime;
        private bool toSummerTime;
		/// <summary>
		/// Stays null until a caller assigns a list through OverlappingAreas; nothing in this class
		/// fills it.
		/// </summary>
		private ArrayList arOverlaps;

		// für Animation

		private bool visible;
		/// <summary>
		/// The Visible, Before and After flags, and the path and rectangle fields below, are plain
		/// state for the animation view; this class only stores them and never reads them itself.
		/// </summary>
		private bool visibleBefore;
        private bool visibleAfter;

        private bool pathVisible;
        private bool pathVisibleBefore;
        private bool pathVisibleAfter;

        private Rectangle rectVisible = Rectangle.Empty;
        private Rectangle rectVisibleBefore = Rectangle.Empty;
        private Rectangle rectVisibleAfter = Rectangle.Empty;

        private Rectangle rectPathVisible = Rectangle.Empty;
        private Rectangle rectPathVisibleBefore = Rectangle.Empty;
        private Rectangle rectPathVisibleAfter = Rectangle.Empty;

        //CheckBoxes anzeigen
        private bool showPathCheckBoxes = true;

        private object tag;

		public TimelineItem()
		{
		}

		// Eigenschaften

		public virtual DateTime From
		{
			get
			{
				return dtFrom;
			}

			// Clamps the new start to the current end, whatever AllowToSmallerFrom says: with To
			// at 10:00, setting From to 11:00 stores 10:00. Any assignment marks the start as set,
			// even DateTime.MinValue.
			set
			{
				this.dtFrom = value;
				if( dtFrom > dtTo )
					dtFrom = dtTo;

				emptyDtFrom = false;
			}
		}

		public virtual DateTime To
		{
			get
			{
				return dtTo;
			}

			// Clamps the new end up to the start unless AllowToSmallerFrom is true: with From at
			// 10:00, setting To to 9:00 stores 10:00. Any assignment marks the end as set.
			set
			{
				this.dtTo = value;
				if( dtTo < dtFrom && !allowToSmallerFrom )
					dtTo = dtFrom;

				emptyDtTo = false;
			}
		}

		/// <summary>
		/// Writes both ends directly and skips the setters' clamping, so a span can be moved in one
		/// step. Moving 08:00–10:00 to 11:00–13:00 by setting From first would clamp From to 10:00;
		/// this call stores 11:00–13:00 as given, and it also keeps a reversed pair unchanged.
		/// </summary>
		public void SetFromTo( DateTime dtFrom, DateTime dtTo )
		{
			this.dtFrom = dtFrom;
			this.dtTo = dtTo;
			FromEmpty = false;
			ToEmpty = false;
		}

		/// <summary>
		/// Tests the sentinel values rather than the FromEmpty/ToEmpty flags, so an entry whose
		/// From and To were explicitly set to DateTime.MinValue and DateTime.MaxValue still counts
		/// as empty.
		/// </summary>
		public bool Empty
		{
			get
			{
				return From == DateTime.MinValue && To == DateTime.MaxValue;
			}
		}

		public virtual bool FromEmpty
		{
			get
			{
				return emptyDtFrom;
			}

			set
			{
				emptyDtFrom = value;
			}
		}

		public virtual bool ToEmpty
		{
			get
			{
				return emptyDtTo;
			}

			set
			{
				emptyDtTo = value;
			}
		}

        public virtual bool FromSummerTime
        {
            get
            {
                return fromSummerTime;
            }

            set
            {
                fromSummerTime = value;
            }
        }

        public virtual bool ToSummerTime
        {
            get
            {
                return toSummerTime;
            }

            set
            {
                toSummerTime = value;
            }
        }

		public int Type
		{
			get
			{
				return type;
			}

			set
			{
				type = value;
			}
		}

		public virtual string Name
		{
			get
			{
				return name;
			}

			set
			{
				name = value;
			}
		}

		public Color Color
		{
			get
			{
				return color;
			}

			set
			{
				color = value;
			}
		}

		public Color SelColor
		{
			get
			{
				return colorSel;
			}

			set
			{
				colorSel = value;
			}
		}

		public Color SelColorNoFocus
		{
			get
			{
				return colorSelNoFocus;
			}

			set
			{
				colorSelNoFocus = value;
			}
		}

		public Color SelColorBorder
		{
			get
			{
				return colorSelBorder;
			}

			set
			{
				colorSelBorder = value;
			}
		}

		public Color TextColor
		{
			get
			{
				return colorText;
			}

			set
			{
				colorText = value;
			}
		}

		public Color TextSelColor
		{
			get
			{
				return colorTextSel;
			}

			set
			{
				colorTextSel = value;
			}
		}

		public Color OverlappingAreaColor
		{
			get
			{
				return colorOverlapping;
			}

			set
			{
				colorOverlapping = value;
			}
		}

		public OverlappingStyle OverlappingAreaStyle
		{
			get
			{
				return overlappingAreaStyle;
			}

			set
			{
				overlappingAreaStyle = value;
			}
		}

		public ArrayList OverlappingAreas
		{
			get
			{
				return arOverlaps;
			}

			set
			{
				arOverlaps = value;
			}
		}

		public virtual void SetSubTrack( int subTrack )
		{
			this.subTrack = subTrack;
		}

		public virtual int GetSubTrack()
		{
			return subTrack;
		}

		public bool AllowToSmallerFrom
		{
			get
			{
				return allowToSmallerFrom;
			}

			set
			{
				allowToSmallerFrom = value;
			}
		}

		public bool Visible
		{
			get
			{
				return visible;
			}

			set
			{
				visible = value;
			}
		}

		public bool VisibleBefore
		{
			get
			{
				return visibleBefore;
			}

			set
			{
				visibleBefore = value;
			}
		}

        public bool VisibleAfter
        {
            get
            {
                return visibleAfter;
            }

            set
            {
                visibleAfter = value;
            }
        }

        public bool PathVisible
        {
            get
            {
                return pathVisible;
            }

            set
            {
                pathVisible = value;
            }
        }

        public bool PathVisibleBefore
        {
            get
            {
                return pathVisibleBefore;
            }

            set
            {
                pathVisibleBefore = value;
            }
        }

        public bool PathVisibleAfter
        {
            get
            {
                return pathVisibleAfter;
            }

            set
            {
                pathVisibleAfter = value;
            }
        }

        public Rectangle RectVisible
		{
			get
			{
				return rectVisible;
            }

			set
			{
				rectVisible = value;
			}
		}

        public Rectangle RectVisibleBefore
		{
			get
			{
				return rectVisibleBefore;
			}
            set
            {
                rectVisibleBefore = value;
            }
		}

        public Rectangle RectVisibleAfter
        {
            get
            {
                return rectVisibleAfter;
            }
            set
            {
                rectVisibleAfter = value;
            }
        }

	    public Rectangle RectPathVisible
	    {
		    get
		    {
			    return rectPathVisible;
		    }

		    set
		    {
			    rectPathVisible = value;
		    }
	    }

	    public Rectangle RectPathVisibleBefore
	    {
		    get
		    {
			    return rectPathVisibleBefore;
		    }

		    set
		    {
			    rectPathVisibleBefore = value;
		    }
	    }

	    public Rectangle RectPathVisibleAfter
	    {
		    get
		    {
			    return rectPathVisibleAfter;
		    }

		    set
		    {
			    rectPathVisibleAfter = value;
		    }
	    }

	    public bool ShowPathCheckBoxes
        {
            get
            {
                return showPathCheckBoxes;
            }

            set
            {
                showPathCheckBoxes = value;
            }
        }

		public virtual bool CanMouseEdit()
		{
			return true;
		}

		/// <summary>
		/// Uses reference equality by default; it is virtual so a subclass can treat distinct
		/// instances as the same entry.
		/// </summary>
		public virtual bool IsIdentical( TimelineItem item )
		{
			return this == item;
		}

		/// <summary>
		/// Treats spans as half-open, so entries that only touch do not overlap: 08:00–10:00
		/// against 10:00–12:00 fails both final tests because 10:00 &gt; 10:00 is false. An unset
		/// start reaches back without limit and an unset end reaches forward without limit. With
		/// this start unset and To at 10:00, an item starting at 09:00 overlaps and one starting at
		/// 10:00 does not.
		/// </summary>
		public bool Overlaps( TimelineItem item )
		{
			if( FromEmpty )
			{
				if( item.FromEmpty || ToEmpty || item.From < To )
					return true;

				return false;
			}

			if( item.FromEmpty )
			{
				if( FromEmpty || item.ToEmpty || From < item.To )
					return true;

				return false;
			}

			// Both starts are set at this point. Whichever entry starts first overlaps when its
			// end is unset or lies after the other entry's start.
			if( From <= item.From )
				if( ToEmpty || To > item.From )
					return true;

			if( item.From <= From )
				if( item.ToEmpty || item.To > From )
					return true;

			return false;
		}

        /// <summary>
        /// Returns the intersection: the later of the two starts and the earlier of the two ends,
        /// with null meaning that the end is unset on both items. For 08:00–12:00 and 10:00–14:00
        /// it yields 10:00–12:00. It does not test for overlap, so for disjoint items the start
        /// comes out after the stop; check Overlaps first.
        /// </summary>
        public StartStopTime GetOverlapping(TimelineItem item)
        {
            StartStopTime startStopTime = new StartStopTime();
            if (item.FromEmpty && FromEmpty)
                startStopTime.StartTime = null;
            else if (item.FromEmpty)
                startStopTime.StartTime = From;
            else if (FromEmpty)
                startStopTime.StartTime = item.From;
            else
                startStopTime.StartTime = item.From < From ? From : item.From;

            if (item.ToEmpty && ToEmpty)
                startStopTime.StopTime = null;
            else if (item.ToEmpty)
                startStopTime.StopTime = To;
            else if (ToEmpty)
                startStopTime.StopTime = item.To;
            else
                startStopTime.StopTime = item.To < To ? item.To : To;

            return startStopTime;
        }

		/// <summary>
		/// Carries over colours, name, times, type and summer-time flags; the other state starts at
		/// its defaults. From is assigned before To, so on the fresh item From is never clamped,
		/// while To is raised to From if the source's end lies before its start.
		/// </summary>
		public virtual TimelineItem Copy()
		{
			TimelineItem itemTmp = new TimelineItem();

			itemTmp.Color = Color;
			itemTmp.SelColor = SelColor;
			itemTmp.SelColorNoFocus = SelColorNoFocus;
			itemTmp.SelColorBorder = SelColorBorder;
			itemTmp.From = From;
			// Assigned after From because the From setter always clears the empty flag; this line
			// restores the source's flag, and the same applies to ToEmpty after To.
			itemTmp.FromEmpty = FromEmpty;
			itemTmp.Name = Name;
			itemTmp.TextColor = TextColor;
			itemTmp.TextSelColor = TextSelColor;
			itemTmp.To = To;
			itemTmp.ToEmpty = ToEmpty;
			itemTmp.Type = Type;
            itemTmp.FromSummerTime = FromSummerTime;
            itemTmp.ToSummerTime = ToSummerTime;

			return itemTmp;
		}

		/// <summary>
		/// An item that behaves a little differently.
		/// Mostly for multi selection with mouse
		/// </summary>
		/// <returns>true or false</returns>
		public virtual bool IsGapItem()
		{
			return false;
        }

        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }
    }
}
