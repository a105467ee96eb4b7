/*
 * An owner-drawn combo box that fills itself with sample Line objects that differ in one property
 * (style, width, start marker or end marker) and draws each through ComboBoxLineItem. The list is
 * rebuilt whenever Typ or AllowCommons changes; OnHandleCreated fills a list still empty then. With
 * AllowCommons a plain string sits at index 0 and is drawn as text. SelectItem matches a given line
 * against the items by the property the box shows.
 */
using System;
using System.Windows.Forms;

using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;

namespace ObdaRa.Coach.Line
{
    /// <summary>
    /// Summary description for ComboBoxLine.
    /// </summary>
    public class ComboBoxLine : System.Windows.Forms.ComboBox
    {
        #region Enums _______________________________________________________________
	
        /// <summary>
        /// Chooses which property the items vary; Normal leaves the list empty apart from any
        /// common entry.
        /// </summary>
        public enum BoxTyp
        {
            Style,
		    Width,
		    StartDeco,
		    EndDeco,
            Normal
        };

        #endregion
        #region Data members ________________________________________________________

        private BoxTyp m_typ;
        private bool _allowCommons;
        /// <summary>
        /// Setting this does not rebuild the list, so it must be set before Typ or AllowCommons for
        /// the inserted entry to show it.
        /// </summary>
        private string _commonString = "";
        #endregion Data members

        #region Properties __________________________________________________________
        public BoxTyp Typ
        {
            get { return m_typ; }
            set { m_typ = value; InitComboBox(); }
        }

        public bool AllowCommons
        {
            get { return _allowCommons; }
            set { _allowCommons = value; InitComboBox(); }
        }

        public string CommonString
        {
            get { return _commonString; }
            set { _commonString = value; }
        }

        /// <summary>
        /// When present, the common entry is always at index 0 because it is inserted after the
        /// fill.
        /// </summary>
        public bool IsCommonSelected
        {
            get
            {
                return AllowCommons && (SelectedIndex == 0);
            }
        }

        /// <summary>
        /// Null when nothing is selected or when the common string entry is selected.
        /// </summary>
        public Line SelectedLine
        {
            get
            {
                if (SelectedIndex >= 0 && SelectedItem is ComboBoxLineItem)
                {
                    return ((ComboBoxLineItem)SelectedItem).Line;
                }
                return null;
            }
        }

        #endregion Properties

        #region Functions ___________________________________________________________

        public ComboBoxLine()
        {
            // Owner-draw fixed mode makes OnDrawItem paint every entry.
            DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (Items.Count == 0)
                InitComboBox();
        }


	    void InitComboBox()
	    {
            // The list is filled before the handle exists too, so that a selection made then (a
            // properties page loads its values before it is shown) finds its item.
            if (DesignMode)
            {
                return;
            }

            Items.Clear();

            switch (m_typ)
		    {
		    case BoxTyp.Style:
			    Type type = typeof(LnStyle);
			    foreach (int i in Enum.GetValues(type))
			    {
                    // LnStyle values 0 and 1 are skipped; every other style gets a sample of width
                    // 1.
                    if (i > 1)
                    {
                        Line line = new Line();
                        line.Props[LnProps.Width] = 1;
                        line.Style = new LineStyle((LnStyle)Enum.ToObject(type, i));
                        ComboBoxLineItem item = new ComboBoxLineItem();
                        item.Line = line;
                        Items.Add(item);
                    }
                }
			    break;
		    case BoxTyp.Width:
                // One sample per LineWidth value, using the enum's integer value itself as the
                // line width with the default style.
                foreach (int i in Enum.GetValues(typeof(LineWidth)))
                {
                    Line line = new Line();
                    line.Props[LnProps.Width] = i;
                    line.Style = new LineStyle();
                    ComboBoxLineItem item = new ComboBoxLineItem();
                    item.Line = line;
                    Items.Add(item);
                }
			    break;
		    case BoxTyp.StartDeco:
                foreach (LnDeco ldt in Enum.GetValues(typeof(LnDeco)))
                {
                    // Every marker except Symbol gets a width-1 default-style sample; the end case
                    // below does the same with LnDecoPos.End.
                    if (ldt != LnDeco.Symbol)
                    {
                        Line line = new Line();
                        line.Props[LnProps.Width] = 1;
                        line.Style = new LineStyle();
                        LineDeco ld = new LineDeco(LnDecoPos.Start);
                        ld.Deco = ldt;
                        line.StartDeco = ld;
                        ComboBoxLineItem item = new ComboBoxLineItem();
                        item.Line = line;
                        Items.Add(item);
                    }
                }
			    break;
		    case BoxTyp.EndDeco:
                foreach (LnDeco ldt in Enum.GetValues(typeof(LnDeco)))
                {
                    if (ldt != LnDeco.Symbol)
                    {
                        Line line = new Line();
                        line.Props[LnProps.Width] = 1;
                        line.Style = new LineStyle();
                        LineDeco ld = new LineDeco(LnDecoPos.End);
                        ld.Deco = ldt;
                        line.EndDeco = ld;
                        ComboBoxLineItem item = new ComboBoxLineItem();
                        item.Line = line;
                        Items.Add(item);
                    }
                }
			    break;
		    case BoxTyp.Normal:
		    default:
			    break;
		    }
		    if (AllowCommons)
		    {
                // Added after the fill so that it always lands at index 0.
                Items.Insert(0, CommonString);
		    }
	    }

	    /// <summary>
	    /// Compares only the property the box shows; when several items match, the last match is
	    /// the one left selected, and with no match the selection is unchanged.
	    /// </summary>
	    public void SelectItem(Line line)
	    {
		    ComboBoxLineItem item = null;
            foreach (object o in Items)
            {
                ComboBoxLineItem i = o as ComboBoxLineItem;
                if (i == null)
                {
                    continue;
                }
                switch (Typ)
			    {
			    case BoxTyp.Style:
                    if (i.Line.Style.Style == line.Style.Style)
                    {
                        item = i;
                    }
				    break;
			    case BoxTyp.StartDeco:
                    if (i.Line.StartDeco.Deco == line.StartDeco.Deco)
                    {
                        item = i;
                    }
				    break;
			    case BoxTyp.EndDeco:
                    if (i.Line.EndDeco.Deco == line.EndDeco.Deco)
                    {
                        item = i;
                    }
				    break;
			    case BoxTyp.Width:
                    if ((int)i.Line.Props[LnProps.Width] == (int)line.Props[LnProps.Width])
				    {
                        item = i;
				    }
				    break;
                }
                if (item != null)
			    {
                    SelectedItem = item;
			    }
		    }
	    }
        #endregion

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem (e);
            if (DesignMode)
            {
                return;
            }

            // An index of -1 means there is no item to paint, so only the base drawing happens.
            if (e.Index == -1)
            {
                return;
            }

            
            object item = Items[e.Index];
            ComboBoxLineItem lineItem = item as ComboBoxLineItem;
            if (lineItem != null)
            {
                lineItem.Draw(e);
                return;
            }

            // Any other item, such as the common string, gets the background, a focus rectangle
            // when selected, and its text at the left edge.
            if (item != null)
            {
                e.DrawBackground();
                if ((e.State & DrawItemState.Selected) != 0)
                {
                    e.DrawFocusRectangle();
                }
                e.Graphics.DrawString(item.ToString(), e.Font, System.Drawing.SystemBrushes.ControlText, 0, e.Bounds.Y);
            }
        }
    }
}
