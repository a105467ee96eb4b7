/*
 * A list box that shows sample lines to pick from. The chosen BoxTyp decides whether it lists dash
 * styles, widths, or start or end decorations, with one sample Line per enum value wrapped in a
 * ListBoxLineItem. Setting Typ empties and refills the list, each row is painted by handing the
 * draw event to its item, and SelectedLine maps the selection back to the sample Line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ObdaRa.Coach.Utils;
using BoxTyp = ObdaRa.Coach.Line.ComboBoxLine.BoxTyp;

namespace ObdaRa.Coach.Line
{
    /// <summary>
    /// Zusammenfassung für ListBoxLine.
    /// </summary>
    public class ListBoxLine : ListBox
    {
        private BoxTyp      m_typ;
        
        #region properties

        public BoxTyp Typ
        {
            get { return m_typ; }
            // Clear comes first so the old samples do not remain. m_typ must be stored before
            // SetListBox because that method switches on Typ. Assigning the current value again
            // rebuilds the same list.
            set {
                this.Items.Clear();              
                m_typ = value; 
                SetListBox();
            }
        }

        public Line SelectedLine
        {
            get {
           	    // SelectedIndex is -1 with no selection, which yields null; any selected item must
           	    // be a ListBoxLineItem or the cast throws.
           	    if (SelectedIndex >= 0)
				    return ((ListBoxLineItem)Items[SelectedIndex]).Line;   
           	    else
           	        return null;
            }
        }
        #endregion

        #region construct / destroy

        /// <summary>
        /// The first fill uses the default value of m_typ, since nothing assigns it before
        /// SetListBox runs here.
        /// </summary>
        public ListBoxLine()
        {
            // Initialisierung
            InitialzieComponents();
            // ListBox bestücken            
            SetListBox();            
        }
        #endregion

        #region private methods

        private void InitialzieComponents()
        {
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ListBoxLineStyle_DrawItem);           
        }

        private void SetListBox()
        {           
             switch (Typ)
            {
                case BoxTyp.Normal :
                    // Normal adds nothing, so the list stays empty for this type.
                    break;

                case BoxTyp.Style :
                    {
                        Type objLineStyle = typeof(LnStyle);
                        // Unboxing each enum value straight to int requires the enum's underlying
                        // type to be int; the same holds for the other branches.
                        foreach (int objIdx in Enum.GetValues(objLineStyle))
                        {
                            if (objIdx > 1) // without None and Compound 
                            {
                                Line line = new Line();
                                // Every style sample uses width 1, so only the dash pattern
                                // differs from row to row.
                                line.Props[LnProps.Width] = 1;
                                line.Style = new LineStyle((LnStyle)Enum.ToObject(objLineStyle, objIdx));
                                ListBoxLineItem lineItem = new ListBoxLineItem();
                                lineItem.Line = line;
                                this.Items.Add(lineItem);
                            }
                        }
                        break;
                    }

                case BoxTyp.Width :
                    {
                        Type objLineWidth = typeof(LineWidth);
                        foreach (int objIdx in Enum.GetValues(objLineWidth))
                        {
                            Line line = new Line();
                            // Each LineWidth value is used directly as the width, so the enum's
                            // numeric values are the widths the rows show.
                            line.Props[LnProps.Width] = objIdx;
                            line.Style = new LineStyle();
                            ListBoxLineItem lineItem = new ListBoxLineItem();
                            lineItem.Line = line;
                            this.Items.Add(lineItem);
                        }
                        break;
                    }

                case BoxTyp.StartDeco :
                    {
                        Type objLineStartDeco = typeof(LnDeco);
                        foreach (int objIdx in Enum.GetValues(objLineStartDeco))
                        {
                            Line line = new Line();
                            line.Props[LnProps.Width] = 1;
                            line.Style = new LineStyle();
                            // Each sample gets a single decoration at its start point, one row per
                            // LnDeco value including the first; the end branch below mirrors this
                            // with LnDecoPos.End.
                            LineDeco deco = new LineDeco(LnDecoPos.Start);
                            deco.Deco = (LnDeco)Enum.ToObject(objLineStartDeco, objIdx);
                            line.StartDeco = deco;
                            ListBoxLineItem lineItem = new ListBoxLineItem();
                            lineItem.Line = line;
                            this.Items.Add(lineItem);
                        }
                        break;
                    }

                case BoxTyp.EndDeco :
                    {
                        Type objLineEndDeco = typeof(LnDeco);
                        foreach (int objIdx in Enum.GetValues(objLineEndDeco))
                        {
                            Line line = new Line();
                            line.Props[LnProps.Width] = 1;
                            line.Style = new LineStyle();
                            LineDeco deco = new LineDeco(LnDecoPos.End);
                            deco.Deco = (LnDeco)Enum.ToObject(objLineEndDeco, objIdx);
                            line.EndDeco = deco;
                            ListBoxLineItem lineItem = new ListBoxLineItem();
                            lineItem.Line = line;
                            this.Items.Add(lineItem);
                        }
                        break;
                    }
			 }
        }
										
        private void ListBoxLineStyle_DrawItem(object sender, 
            System.Windows.Forms.DrawItemEventArgs e)
        {           
            int index = e.Index;

	        // A negative index comes when the control paints with no item to show. An empty list
	        // is treated the same way: only the background and focus rectangle are drawn.
	        if (index < 0 || Items.Count == 0) 
	        {
		        e.DrawBackground ();
		        e.DrawFocusRectangle ( );
		        return;
	        }

            Object obj = Items[index];
            // Objects of another type, or any item while in the designer, are shown as their
            // ToString text instead of a line preview.
            if (!(obj is ListBoxLineItem) || DesignMode == true)
            {
                e.DrawBackground();
                e.DrawFocusRectangle();

                using (Brush objBrush = new SolidBrush(e.ForeColor))
                    e.Graphics.DrawString(obj.ToString(), e.Font, objBrush, e.Bounds);
                return;
            }
    
            ListBoxLineItem objItem = (ListBoxLineItem)Items[index];
            // All painting of a real row is left to the item.
            objItem.Draw(e);
        }
        #endregion
    }
}
