/*
 * Toolbar combo box that offers fixed zoom percentages and also accepts typed values. FillZoom
 * must run first, because MinZoom and MaxZoom read the first and last list entries, and with an
 * empty list every zoom clamps to 0. Reading Zoom returns the selected preset, or else parses and
 * clamps the typed text. Setting Zoom clamps the value, then either selects the matching preset or
 * writes the value as text. ZoomIn and ZoomOut step to the neighbouring preset, or from a typed
 * value to the nearest preset above or below it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Controls
{
    /// <summary>
    /// Zoom ComboBox
    /// </summary>
    public class ComboBoxZoom : ToolStripComboBox
    {
        /// <summary>
        /// One preset entry; ToString supplies the text the list shows, so 75 displays as "75%".
        /// </summary>
        private class ZoomItem
        {
            private int m_percent;

            /// <summary>
            /// ZoomItem Constructor
            /// </summary>
            public ZoomItem(int percent)
            {
                m_percent = percent;
            }

            /// <summary>
            /// Zoom
            /// </summary>
            public int Zoom
            {
                get
                {
                    return m_percent;
                }
            }

            /// <summary>
            /// ToString
            /// </summary>
            public override string ToString()
            {
                return String.Format("{0:D}%", m_percent);
            }
        }

        /// <summary>
        /// ComboBoxZoom Constructor
        /// </summary>
        public ComboBoxZoom()
        {
            DropDownStyle = ComboBoxStyle.DropDown;
        }

        /// <summary>
        /// FillZoom
        /// </summary>
        public void FillZoom()
        {
            Items.Clear();
			// Entries must stay in ascending order, because the limits and the stepping logic rely
			// on the first entry being the smallest and the last the largest.
			Items.AddRange(new ZoomItem[] {
					new ZoomItem(10),
					new ZoomItem(25),
					new ZoomItem(50),
					new ZoomItem(75),
					new ZoomItem(100),
					new ZoomItem(125),
					new ZoomItem(150),
					new ZoomItem(200),
					new ZoomItem(250),
					new ZoomItem(300),
					new ZoomItem(400),
					new ZoomItem(500),
			});
			// Selects the 100 entry, so a freshly filled box shows "100%".
			Zoom = 100;
        }

		/// <summary>
		/// ShowZoomErrorMessage
		/// </summary>
		public void ShowZoomErrorMessage()
		{
			MsgBox.ShowRes("Messages_Zoom_InvalidZoom");
		}

		/// <summary>		
		/// Zoom
		/// </summary>
		[Browsable(false)]
		public int Zoom
		{
			get
			{
				// Invalid typed text parses to -1, which LimitZoom raises to MinZoom, so "abc"
				// reads as 10 once the list is filled.
				if (SelectedIndex >= 0)
					return ((ZoomItem)SelectedItem).Zoom;
				else
					return LimitZoom(ParseZoom(Text));
			}
			set
			{
				// For example, 600 clamps to 500 and selects the last entry, while 90 finds no
				// entry and is shown as the text "90%".
				int zoom = LimitZoom(value);
				int index = FindZoomIndex(zoom);
				SetZoomIndex(index);
				if (index < 0)
					Text = FormatZoom(zoom);
			}
		}

		/// <summary>		
		/// ZoomValue
		/// </summary>
		[Browsable(false)]
		public float ZoomValue
		{
			get
			{
				return Zoom / 100.0f;
			}
			set
			{
				// For example, 0.333 becomes 33.3, which rounds to 33 before clamping.
				Zoom = (int)Math.Round(value * 100);
			}
		}

		/// <summary>		
		/// MinZoom
		/// </summary>
		[Browsable(false)]
		public int MinZoom
		{
			get
			{
				if (Items.Count == 0)
					return 0;
				else
					return ((ZoomItem)Items[0]).Zoom;
			}
		}

		/// <summary>		
		/// MaxZoom
		/// </summary>
		[Browsable(false)]
		public int MaxZoom
		{
			get
			{
				if (Items.Count == 0)
					return 0;
				else
					return ((ZoomItem)Items[Items.Count - 1]).Zoom;
			}
		}

		private int LimitZoom(int zoom)
		{
			// With the presets loaded, 5 becomes 10 and 700 becomes 500.
			return Math.Min(Math.Max(MinZoom, zoom), MaxZoom);
		}

		private int ParseZoom(string text)
		{
			// Strips trailing percent signs, so "150%" and "150" both parse. UInt32.Parse throws
			// on a minus sign or on non-digit text, and the catch turns either case into -1.
			text = text.TrimEnd('%');
			try
			{
				return (int)UInt32.Parse(text);
			}
			catch
			{
				return -1;
			}
		}

		private string FormatZoom(int zoom)
		{
			return String.Format("{0:D}%", zoom);
		}

		/// <summary>
		/// Linear scan that returns the first exact match, or -1 when the value is not a preset.
		/// </summary>
		private int FindZoomIndex(int zoom)
		{
			for (int i = 0; i < Items.Count; i++)
				if (((ZoomItem)Items[i]).Zoom == zoom)
					return i;
			return -1;
		}

		private void SetZoomIndex(int index)
		{
			// An index of -1 clears the selection without touching the text, so callers that pass
			// -1 write their own text afterwards.
			SelectedIndex = index;
			if (index >= 0)
				Text = ((ZoomItem)Items[index]).ToString();
		}

		/// <summary>
		/// Zoom In
		/// </summary>
		public bool ZoomIn()
		{
			// When a preset is selected, step to the next one; at the last entry (500%) return
			// false and change nothing.
			int index = SelectedIndex;
			if (index >= 0)
			{
				index++;
				if (index >= Items.Count)
					return false;
				SetZoomIndex(index);
				return true;
			}
			int zoom = Zoom;
			if (zoom < 0)
				return false;
			// For a typed value, choose the first preset strictly greater than it, so 90 moves to
			// 100 and 500 or more returns false.
			for (index = 0; index < Items.Count; index++)
			{
				if (((ZoomItem)Items[index]).Zoom > zoom)
				{
					SetZoomIndex(index);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Zoom Out
		/// </summary>
		public bool ZoomOut()
		{
			int index = SelectedIndex;
			if (index >= 0)
			{
				index--;
				if (index < 0)
					return false;
				SetZoomIndex(index);
				return true;
			}
			int zoom = Zoom;
			if (zoom < 0)
				return false;
			// Scans from the top for the largest preset strictly smaller than the typed value, so
			// 90 moves to 75 and 10 or less returns false.
			for (index = Items.Count-1; index >= 0; index--)
			{
				if (((ZoomItem)Items[index]).Zoom < zoom)
				{
					SetZoomIndex(index);
					return true;
				}
			}
			return false;
		}

	}	// class ComboBoxZoom

}	// namespace ObdaRa.Coach.Controls
