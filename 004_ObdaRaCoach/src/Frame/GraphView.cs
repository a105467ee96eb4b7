/*
 * Hosts a document's item tree on one large scrollable canvas and keeps the selection, the hover
 * highlight and the canvas size consistent with that tree. The selection is held in one field:
 * either a single item or a selection net item. The net is added to the root's children and wraps
 * several items, and every select or deselect path either builds, extends, collapses or removes
 * that net. Pointer input is converted from device to world coordinates before hit testing. Page
 * output draws the root's children either into an EMF+ metafile or, for exports containing
 * transparent items, into a bitmap scaled to the requested resolution.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Doc;

namespace ObdaRa.Coach.Frame
{
    /// <summary> GraphView ist der View auf eine Diagrammzeichung vom Typ GraphItem. </summary>
    public class GraphView : DocView
    {
        #region Properties
        /// <summary>
        /// Child control that all items are drawn on; the view itself only scrolls over it, so its
        /// size decides the scrollable area.
        /// </summary>
        private Canvas m_canvas;

        /// <summary> Das aktuell gewählte Diagramm. </summary>
        protected GraphItem m_selectItem;
        /// <summary>
        /// Item currently drawn with a hover highlight; null when the pointer is over nothing
        /// hittable.
        /// </summary>
        private GraphItem m_hoverItem;

        /// <summary>
        /// Set only while UpdateSize assigns the canvas size, so a Resize raised during that
        /// assignment returns early instead of running UpdateSize again.
        /// </summary>
        private bool breakUpdateLoop;

        public static GraphView ActiveView
        {
            // Null when no MDI child is active or the active child is not a GraphView.
            get { return FormMain.MainForm.ActiveMdiChild as GraphView; }
        }

        /// <summary>Liefert den Zeichenbereich.</summary>
        public Canvas Canvas
        {
            get { return m_canvas; }
        }

        public Graphics GetGraphics
        {
            get
            {
                // A new Graphics is created on every read, so each caller owns the returned object
                // and must dispose it.
                Graphics g = m_canvas.CreateGraphics();

                // Scaled by the current zoom so callers can draw in world coordinates.
                g.ScaleTransform(AppData.ZoomAct, AppData.ZoomAct);

                return g;
            }
        }

        public Graphics GetGraphicsUnscaled
        {
            get
            {
                // No zoom transform, so drawing happens in device pixels; used for DPI queries and
                // metafile reference contexts.
                Graphics g = m_canvas.CreateGraphics();

                return g;
            }
        }

        #region Selection

        public bool HasSelection
        {
            get
            {
                return m_selectItem != null;
            }
        }

        public List<GraphItem> GetSelectedItems
        {
            get
            {
                // Built fresh on each read; changing the returned list does not change the
                // selection.
                List<GraphItem> items = new List<GraphItem>();
                if (m_selectItem != null)
                {
                    // For a net the wrapped children are returned, never the net itself.
                    if (m_selectItem is GraphItemSelectionNet)
                    {
                        items.AddRange(m_selectItem.Children);
                    }
                    else
                    {
                        items.Add(m_selectItem);
                    }
                }
                return items;
            }
        }

        /// <summary>liefert die Anzal der selektierten Objekte</summary>
        public int GetCountSelect
        {
            get
            {
                if (m_selectItem == null)
                {
                    return 0;
                }
                else if (HasSelectionNet())
                {
                    // A net counts as its number of children, so a net holding 3 items gives 3,
                    // not 1.
                    return ((GraphItemSelectionNet) m_selectItem).Children.Count;
                }
                else
                {
                    return 1;
                }
            }
        }

        public GraphItem GetSelection
        {
            get
            {
                return m_selectItem;
            }
        }

        /// <summary>
        /// The size of the border for the selected item
        /// </summary>
        public Size GetSelectionSize
        {
            get
            {
                // The active tool's tracking size wins, for example while a shape is being
                // dragged; the selection's bounds are only used when the tool reports an empty
                // size.
                Size sizeTool = DrawToolManager.Tool.GetTrackingSize(this);
                if (!sizeTool.IsEmpty)
                {
                    return sizeTool;
                }
                if (m_selectItem != null)
                {
                    return m_selectItem.BoundingRect.Size;
                }
                return Size.Empty;
            }
        }

        #endregion

        #endregion

        #region Konstruktoren

        /// <summary>initialisiert das Objekt</summary>
        protected GraphView()
        {
            // Leaves the canvas without a document; only the public constructor binds one.
            InitializeComponent();
        }

        public GraphView( Document doc ) : base( doc )
        {
            // The canvas must exist before SetDocument can be called on it, hence this order.
            InitializeComponent();
            m_canvas.SetDocument( Doc );
        }

        /// <summary>initializiert die Controls</summary>
        private void InitializeComponent()
        {
            this.m_canvas = new ObdaRa.Coach.Drawing.Canvas();
            this.SuspendLayout();
            // 
            // m_canvas
            // 
            this.m_canvas.BackColor = Color.White;
            this.m_canvas.ImeMode = ImeMode.NoControl;
            this.m_canvas.Location = new Point( 0, 0 );
            this.m_canvas.Name = "m_canvas";
            this.m_canvas.Size = new Size( 2048, 2048 );
            this.m_canvas.TabIndex = 0;
            // 
            // GraphView
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size( 300, 300 );
            this.ClientSize = new Size( 276, 268 );
            this.Controls.Add( this.m_canvas );
            this.MinimumSize = new Size( 300, 300 );
            this.Name = "GraphView";
            this.TopMost = true;
            this.Resize += new EventHandler( GraphView_Resize );
            this.ResumeLayout( false );
        }

        #endregion

        public override void InitView()
        {
            // Sizes the canvas once after base initialization, before any Resize has occurred.
            base.InitView();
            UpdateSize();
        }

        #region Bedienung

        protected override void OnKeyDown( KeyEventArgs e )
        {
            base.OnKeyDown( e );
            // Keys are forwarded after base handling; IsInputKey decides which navigation keys
            // reach here at all.
            Canvas.HandleKeyDown( e );
        }

        protected override void OnKeyUp( KeyEventArgs e )
        {
            base.OnKeyUp( e );
            Canvas.HandleKeyUp( e );
        }

        protected override void OnMouseWheel( MouseEventArgs e )
        {
            base.OnMouseWheel( e );
            Canvas.HandleMouseWheel( e );
        }

        #endregion

        /// <summary>
        /// Makes the canvas cover both the items plus a margin and the visible client area, so
        /// there is never an uncovered strip and the scrollbars match the content.
        /// </summary>
        public void UpdateSize()
        {
            // Without an active view, DrawMetrics cannot be used, so sizing is skipped.
            if (AppData.ViewAct == null)
            {
                return;
            }
            // The margin is 100 world units on each axis and is converted to device pixels, so it
            // grows with the zoom.
            Size margin = new Size( 100, 100 );
            DrawMetrics dm = DrawMetrics.FromView( this );
            margin = dm.World2Device( margin );

            // Berechne die erforderliche Größe
            Size sizeEditNeeded = GetSizeMinFromItems() + margin;

            // Die benötigte Breite holen
            Size sizeClient = this.ClientRectangle.Size;

            // Die größte Abmessung nehmen
            // Mindestens aber den Viewport nehmen, damit wir ihn immer
            // ganz überdecken.
            Size sizeRender = new Size(
                Math.Max( sizeEditNeeded.Width, sizeClient.Width ),
                Math.Max( sizeEditNeeded.Height, sizeClient.Height ) );

            // Jetzt die echte Größe einstellen
            this.breakUpdateLoop = true;
            // Setting the size can show or hide scrollbars, which changes the client rectangle
            // that was just measured.
            m_canvas.Size = sizeRender;
            this.breakUpdateLoop = false;
            // Second pass with the client size after scrollbars settled. Example: items plus
            // margin need 250x400 and the client is 276x268, so the first pass gives 276x400; a
            // vertical scrollbar then narrows the client to, say, 259, and the second pass gives
            // 259x400, so no needless horizontal scrollbar appears.
            sizeClient = this.ClientRectangle.Size;
            sizeRender = new Size(
                Math.Max( sizeEditNeeded.Width, sizeClient.Width ),
                Math.Max( sizeEditNeeded.Height, sizeClient.Height ) );

            this.breakUpdateLoop = true;
            m_canvas.Size = sizeRender;
            this.breakUpdateLoop = false;
        }

        /// <summary>
        /// Gets the size needed for all GraphItems
        /// </summary>
        private Size GetSizeMinFromItems()
        {
            // Only direct children of the root are measured; nested items are assumed to lie
            // inside their parents' bounds.
            GraphItem root = this.Doc.RootItem;
            if (root != null)
            {
                // Starting at 0 means items at negative coordinates never reduce the result below
                // zero.
                int right = 0;
                int bottom = 0;
                foreach (GraphItem gi in root.Children)
                {
                    Rectangle rect = gi.BoundingRect;
                    // Example: children at (10,10,100,50) and (200,30,40,80) give right 240 and
                    // bottom 110, which are then converted to device units.
                    right = Math.Max( right, rect.X + rect.Width );
                    bottom = Math.Max( bottom, rect.Y + rect.Height );
                }
                DrawMetrics dm = DrawMetrics.FromView( this );
                return dm.World2Device( new Size( right, bottom ) );
            }
            else
            {
                return new Size( 0, 0 );
            }
        }

        private void GraphView_Resize( object sender, EventArgs e )
        {
            if ( this.breakUpdateLoop )
                return;
            // Any real resize of the view recomputes the canvas size so it still covers the new
            // client area.
            UpdateSize();
        }

        #region Zeichnen
        protected override void OnPaint( PaintEventArgs e )
        {
            base.OnPaint( e );
        }

        /// <summary>
        /// marks the whole view for repaint
        /// </summary>
        /// <remarks>
        /// Useful for repaint after external change
        /// </remarks>
        public void Repaint()
        {
            // Invalidates the whole canvas and flags the document content as changed, unlike
            // RepaintLocal.
            this.m_canvas.Invalidate();
            ContentChanged = true;
        }

        /// <summary>
        /// marks a part of the view for repaint
        /// Useful for repaint after external change
        /// </summary>
        /// <param name="rect">the updated rect</param>
        public void Repaint( Rectangle rect )
        {
            // Same as the full Repaint, but only the given rectangle is invalidated.
            this.m_canvas.Invalidate(rect);
            ContentChanged = true;
        }

        public void Repaint(Region reg)
        {
            this.m_canvas.Invalidate(reg);
            ContentChanged = true;
        }

        /// <summary>
        /// marks a part of the view for repaint
        /// without flagging the content as changed
        /// </summary>
        /// <param name="rect">the rect area</param>
        public void RepaintLocal( Rectangle rect )
        {
            // Only invalidates; ContentChanged stays as it is, for purely visual updates such as
            // highlights.
            m_canvas.Invalidate( rect );
        }       

        /// <summary> zeichnet die zum Neuzeichnen markierten Bereiche sofort </summary>
        public void UpdateCanvas()
        {
            // Paints the invalidated areas synchronously instead of waiting for the next paint
            // message.
            m_canvas.Update();
        }

        /// <summary> zeichnet das im Moment markierte Objekt</summary>
        /// <param name="d">the context the drawing should take place in</param>
        public void DrawHoverItem(DrawContext d)
        {
            // Draws only the current hover item; does nothing when the pointer is over no item.
            if ( m_hoverItem != null ) 
                m_hoverItem.DrawHover( d );
        }

        public void CheckHoverItem(Point point)
        {
            // The pointer arrives in device pixels, while hit testing works in world coordinates.
            Point logPoint = DrawMetrics.FromView( this ).Device2World( point );
            GraphItem hover = ObjectAt( logPoint, HitMode.HitForHover );
            // Only a change of the hovered item triggers work, so moving within one item causes no
            // redraw.
            if (hover != m_hoverItem)
            {
                if ( m_hoverItem != null )
                {
                    // The old item's area is taken before the field is cleared; the field is
                    // cleared before the repaint, so a DrawHoverItem call during that repaint does
                    // not draw the old highlight again.
                    Rectangle rectClear = m_hoverItem.GetUpdateRect();
                    m_hoverItem = null;
                    DrawToolManager.Tool.SafeRepaintRect( this, rectClear );
                }
                m_hoverItem = hover;
                if ( m_hoverItem != null )
                {
                    // The new highlight is drawn immediately on a zoom-scaled Graphics instead of
                    // through invalidation.
                    using ( Graphics g = GetGraphics )
                    {
                        m_hoverItem.DrawHover( new DrawContext( g )  );
                    }
                }
            }
        }
        #endregion

        #region Auswahl

        /// <summary> Ein Delegate für eine Listenänderung </summary>
        public event ViewEventHandler SelectionChanged;

        /// <summary>
        /// Sets all Items from List selected
        /// </summary>
        /// <param name="selectedItems">the items for selection</param>
        public void SelectList( List<GraphItem> selectedItems ) 
        {
            // A null list is ignored; every item is added to the existing selection.
            if ( selectedItems == null )
                return;

            foreach ( GraphItem item in selectedItems )
            {
                Select( item, true );
            }
        }

        public void SelectDirectRootChildItems( ArrayList objectsInside )
        {
            GraphItem root = this.Doc.RootItem;
            // Each element is cast to GraphItem, and only items whose parent is the root are
            // selected, so nested items found inside a rectangle do not enter the selection
            // separately.
            foreach ( GraphItem item in objectsInside )
            {
                if ( item.Parent == root )
                    Select( item, true );
            }
        }

        /// <summary>Macht alle Objekte selectiert.</summary>
        public void SelectAll()
        {
            // Eine Kopie machen, da die Listenmember von der Selektion
            // erzeugt werden.
            List<GraphItem> toSelect = new List<GraphItem>();
            // Selecting can add a selection net to the root's children, so enumerating them
            // directly while selecting would modify the collection during iteration. Example with
            // three children: the first becomes the single selection, the second creates a net,
            // the third extends it.
            foreach ( GraphItem gi in this.Doc.RootItem.Children )
                toSelect.Add( gi );

            // Alle der Liste anhängen.
            foreach ( GraphItem gi in toSelect )
                Select( gi, true );
        }

        /// <summary> Selektiert ein Items </summary>
        /// <param name="item">the item to select</param>
        /// <param name="extendSel">bigger selection</param>
        public void Select( GraphItem item, bool extendSel )
        {
            // evtl. kann die Sekektion hier abgebrochen werden
            if ( extendSel )
            {
                // es werden bereits selektierte Objekte hinzugefügt
                // → prüfen, ob das extendete Objekt nicht schon ein
                // Kind eines selektierten ist.
                ArrayList subItems = new ArrayList();
                // An item that is already a descendant of a selected item (or of a net's children)
                // is not added again, so a parent and its own child are never both selected.
                foreach ( GraphItem p in GetSelectedItems )
                {
                    subItems.AddRange( p.ChildrenRecursive );
                }
                if ( subItems.Contains( item ) )
                {
                    return;
                }
            }

            // Jetzt kann selektiert werden
            SelectUnManaged( item, extendSel );

            // Selektierte Kinder auch deselektiert
            if ( extendSel )
            {
                // After extending, the item's direct children are deselected, so selecting a
                // parent replaces earlier selections of its immediate children. Only direct
                // children are checked, and this runs only when extending, so Select(null, false)
                // never touches item.Children.
                foreach ( GraphItem gi in item.Children )
                    Deselect( gi );
            }
        }

        /// <summary>
        /// Selektiert ein Items </summary>
        /// <param name="item">the item to select</param>
        /// <param name="extendSel">bigger selection</param>
        /// <remarks>
        /// combines previews selection into a selectionnet
        /// </remarks>
        private void SelectUnManaged( GraphItem item, bool extendSel )
        {
            // in anderen Views die Selektionsnets entfernen, 
            // wenn vorhanden
            RemoveSelectionNetFromOtherViews();

            // With nothing selected, an extend request becomes a plain selection, so the first
            // item of a multi-select is stored directly and not wrapped in a net.
            int countSelected = GetCountSelect;
            if ( countSelected == 0 )
            {
                extendSel = false;
            }

            if ( extendSel )
            {
                if ( countSelected == 1 )
                {
                    // Exactly one item is selected: it and the new item are combined into a new
                    // net.
                    CreateSelectionNet( item );
                }
                else if ( countSelected > 1 )
                {
                    // A net already exists and the new item is added to it.
                    ExtendSelectionNet( item );
                }
            }
            else
            {
                // Alte Selektion löschen.
                if ( countSelected >= 1 )
                {
                    // Invalidates where the old selection was drawn, so its selection marks
                    // disappear.
                    Repaint( GetSelection.GetUpdateRect() );
                }
                else
                {
                    Repaint( Doc.RootItem.GetUpdateRect() );
                }

                // falls ein Selektionsnet vorhanden ist, wird es hier entfernt
                if ( HasSelectionNet() && !( item is GraphItemSelectionNet ) )
                {
                    RemoveSelectionNet();
                }

                // Must run before the selection field changes, because it checks the still current
                // selection for rich text.
                OnHideRichTextBox();

                SetSelectedItem(item);

                if (item != null)
                {
                    Repaint( item.GetUpdateRegion() );
                }
                else
                {
                    // Selecting null clears the selection; the root's group state is refreshed and
                    // the whole canvas repainted.
                    this.Doc.RootItem.UpdateGroup( true );
                    Repaint();
                }
            }
            // Raised on every path. When a net is extended, ExtendSelectionNet raises the event as
            // well, so listeners can receive it twice for one call.
            OnSelectionChanged();
        }

        /// <summary>
        /// when another item then GraphItemRichText selected: RichTextbox should hide
        /// </summary>
        private void OnHideRichTextBox()
        {
            // Leaving edit mode of a selected rich text item hides its edit box before the
            // selection moves elsewhere.
            if ( IsGraphItemRichTextSelected() )
            (( GraphItemRichText )GetSelection).EditMode = false;
        }

        /// <summary>Deselektiert alle Objekte. Der Ausgangzustand ist
        /// wieder heregestellt.</summary>
        public void DeselectAll()
        {
            OnHideRichTextBox();
            // Removes this view's own net first, then any net still among the root's children. The
            // selection field is cleared without repainting the canvas.
            RemoveSelectionNet();
            RemoveSelectionNetFromAll();
            m_selectItem = null;
            OnSelectionChanged();
        }

        private void OnSelectionChanged()
        {
            // No handlers attached means nothing is raised.
            if ( SelectionChanged != null )
            {
                SelectionChanged( this );
            }
        }

        /// <summary>
        /// deselects the item in the selectionnet, if whole selectionnet only one item, the selectionnetis removed
        /// </summary>
        /// <param name="item">the item to deselect</param>
        public void Deselect( GraphItem item )
        {
            OnHideRichTextBox();

            // The count is taken before the guards; it still describes the selection at entry.
            int countSelected = GetCountSelect;
            //auf das falsche SelectionNet prüfen
            if ( item is GraphItemSelectionNet )
                return;
            //ist der übergebene Punkt im aktuellen SelectionNet
            {
                // Nets themselves and items that are not currently selected are ignored.
                if ( !IsSelected( item ) )
                    return;
            }
            if ( countSelected <= 0 )
                return;
            else if ( countSelected == 1 )
                // Das einzige Element wird deselektiert: deselektiere alles
                Select( null, false );
            else
            {
                GraphItemSelectionNet sn = ( GraphItemSelectionNet )GetSelection;
                // The item is dropped from the net; a net left with one child is dissolved, and
                // that child becomes the plain selection.
                sn.DeselectItem( item );
                if ( sn.Children.Count == 1 )
                {
                    // The remaining child is read before the net is removed, because removal
                    // clears the selection field.
                    GraphItem child = sn.Children[0];
                    RemoveSelectionNet();
                    SetSelectedItem( child );
                }
            }
            
            // Whatever is still selected, a single item or the net, is brought to the top of the
            // drawing order.
            if ( GetCountSelect > 0 ) 
                GetSelection.MoveTop();

            Repaint();
                      
            OnSelectionChanged();
        }

        /// <summary> 
        /// returns true if the item is in current selection
        /// </summary>
        public bool IsSelected( GraphItem item )
        {
            // Is the selected Graph item
            // OR
            // Is In Selection net
            if ( item is GraphItemSelectionNet && HasSelectionNet() )
                return true;
            
            return GetSelectedItems.Contains( item );
            
        }

        public bool IsGraphItemRichTextSelected()
        {
            return GetSelection is GraphItemRichText;
        }

        public bool HasSelectionNet()
        {
            return m_selectItem is GraphItemSelectionNet;
        }

        /// <summary> create a new SelectionNot with the current selected item and an item</summary>
        /// <param name="item_2nd">the added item</param>
        /// <remarks>not usable for extend</remarks>
        public void CreateSelectionNet( GraphItem item_2nd )
        {
            // Only valid with exactly one selected item; with zero or several items the call does
            // nothing.
            if ( this.GetCountSelect != 1 ) 
                return;

            GraphItemSelectionNet selectNet = GraphItemSelectionNet.Create(GetSelection, item_2nd);
            // The net is added to the document tree as a child of the root and then becomes the
            // single selection object.
            this.Doc.RootItem.AddObject( selectNet );
            SetSelectedItem( selectNet );
            Repaint();
        }
        
        /// <summary>
        /// Extends the currently selected SelectionNet by the new item
        /// </summary>
        /// <param name="itemExt">the new item</param>
        public void ExtendSelectionNet(GraphItem itemExt)
        {
            // Without a current net this does nothing, including no SelectionChanged.
            if ( HasSelectionNet() )
            {
                GraphItemSelectionNet sn = GetSelection as GraphItemSelectionNet;

                Rectangle selBounds = sn.BoundingRect;
                // The new item's selection rectangle, not its bounding rectangle, is merged into
                // the net's bounds.
                Rectangle extBounds = itemExt.SelectionRect;

                // The old area is invalidated before the bounds grow, so both the old and the
                // enlarged outline are redrawn.
                Repaint( sn.GetUpdateRegion() );

                sn.BoundingRect = CreateBoundUnionFromItems( selBounds, extBounds );
                //add new item
                sn.SelectItem( itemExt );

                SetSelectedItem( sn );

                Repaint( sn.GetUpdateRect() );
                OnSelectionChanged();
            }
        }

        /// <summary>gibt ein Rechteck zurück, das alle Punkte umfasst.</summary>
        private static Rectangle CreateBoundUnionFromItems(Rectangle selBounds, Rectangle extBounds)
        {
            // For non-empty rectangles this gives the same result as Rectangle.Union. Example:
            // (0,0,10,10) and (5,-5,10,10) give left 0, top -5, right 15, bottom 10, so
            // (0,-5,15,15).
            int left;
            if (selBounds.Left > extBounds.Left)
            {
                left = extBounds.Left;
            }
            else
            {
                left = selBounds.Left;
            }
            
            int top;
            if (selBounds.Top > extBounds.Top)
            {
                top = extBounds.Top;
            }
            else
            {
                top = selBounds.Top;
            }

            int right;
            if (selBounds.Right < extBounds.Right)
            {
                right = extBounds.Right;
            }
            else
            {
                right = selBounds.Right;
            }

            int bottom;
            if (selBounds.Bottom < extBounds.Bottom)
            {
                bottom = extBounds.Bottom;
            }
            else
            {
                bottom = selBounds.Bottom;
            }

            return new Rectangle( left, top, right - left, bottom - top );
        }

        public void RemoveSelectionNetFromAll()
        {
            // Only direct children of the root are searched for nets.
            GraphItem items = this.Doc.RootItem;
            if ( items == null )
                return;

            // Nets are collected first and removed afterwards, because removing from Children
            // while enumerating it would break the loop.
            List<GraphItemSelectionNet> snets = new List<GraphItemSelectionNet>();
            foreach ( GraphItem item in items.Children )
            {
                if ( item is GraphItemSelectionNet )
                {
                    snets.Add( item as GraphItemSelectionNet );
                }
            }

            foreach ( GraphItemSelectionNet snet in snets )
            {
                items.RemoveObject( snet );
            }
        }

        public void RemoveSelectionNet()
        {
            // Does nothing when the selection is a single item or empty.
            if ( HasSelectionNet() )
                RemoveSelectionNet( (GraphItemSelectionNet)GetSelection ); 
        }

        /// <summary>entfernt ein SelectionNet aus der Selektion</summary>
        private void RemoveSelectionNet( GraphItemSelectionNet item )
        {
            if ( item == null )
                return;

            // The items lying inside the net's bounds are gathered before the net disappears; the
            // net itself is excluded from that list.
            List<GraphItem> itemsOutside = ObjectsInside( item.BoundingRect );
            if ( itemsOutside.Contains( item ) )
                itemsOutside.Remove( item );

            

            // Removing the net also clears the selection field, so the caller must set a new
            // selection afterwards if one is wanted.
            this.Doc.RootItem.RemoveObject( item );
            m_selectItem = null;

            foreach ( GraphItem g in itemsOutside )
            {
                // Each item that lay under the net gets its group state refreshed with false.
                g.UpdateGroup( false );
            }
        }

        /// <summary>
        /// saves the last clicked item
        /// </summary>
        /// <param name="item">the new item</param>
        private void SetSelectedItem(GraphItem item)
        {
            // Plain field assignment: no repaint and no event, so callers handle both themselves.
            m_selectItem = item;
        }

        #endregion

        #region Methoden
        /// <summary> entfernt das SelectionNet aller Views außer der gegebenen, 
        /// </summary>
        /// <remarks> Sinn ist, dass nur ein SelectionNet im System existieren
        /// kann.</remarks>
        protected void RemoveSelectionNetFromOtherViews()
        {
            // The document manager is given this view so that it clears nets in the other views;
            // together with this view's handling, only one net exists at a time.
            AppData.DocMgr.RemoveSelectionNetFromViews( this );
        }

        #region Scrolling

        public bool ScrollSelectionIntoView()
        {
            // Returns false when nothing is selected.
            return ScrollIntoView( GetSelection );
        }

        /// <summary>The view is scrolled so that the selectin rect is completely visible.</summary>
        /// <returns>Returns true if view scrolled. </returns>
        public bool ScrollIntoView( GraphItem item )
        {
            if ( item == null )
                return false;
            Rectangle rItemBounds = item.GetUpdateRect();
            // The bottom-right corner is scrolled in first, then the top-left, so for an item
            // larger than the client area the top-left corner wins. The result is true if either
            // step scrolled.
            bool bScrolled = ScrollIntoViewDev( new Point( rItemBounds.Right, rItemBounds.Bottom ) );

            // We do the top/left check second because
            //  generally this is more important as the top/left corner
            //  should remain visible
            if ( ScrollIntoViewDev( rItemBounds.Location ) )
                bScrolled = true;
            return bScrolled;
        }

        /// <summary>
        /// Anhand des Punktes in Pixelkooridnaten wird der Bereich
        /// eintsprechend gescrollt
        /// </summary>
        /// <param name="pointDev"></param>
        private bool ScrollIntoViewDev(Point pointDev)
        {
            // get scroll position in device coords
            Point pointScroll = this.AutoScrollPosition;
            // AutoScrollPosition reads as negative offsets, so adding it turns a canvas point into
            // client coordinates.
            pointDev.Offset( pointScroll.X, pointScroll.Y );
            Size sizeClient = ClientSize;
                           
            int deltaX = 0;
            // Delta is how far the point lies outside the client area on each axis. Example:
            // scrolled 100 right (X reads -100), point at 500, client width 300: client X is 400,
            // so deltaX is 100 and the new scroll X is 100 + 100 = 200, putting the point on the
            // right edge.
            if ( pointDev.X < 0 )
                deltaX = pointDev.X;
            else if ( pointDev.X > sizeClient.Width )
                deltaX = pointDev.X - sizeClient.Width;      
            
            int deltaY = 0;
            if ( pointDev.Y < 0 )
                deltaY = pointDev.Y;    
            else if ( pointDev.Y > sizeClient.Height )
                deltaY = pointDev.Y - sizeClient.Height;
            
            // did anything change?
            if ( deltaX == 0 && deltaY == 0 )
                return false;

            // The setter takes positive offsets, hence the negation of the value just read; layout
            // is suspended while the position changes.
            Canvas.SuspendLayout();

            // scroll
            this.AutoScrollPosition = new Point( -pointScroll.X + deltaX, -pointScroll.Y + deltaY );
            Canvas.ResumeLayout( true );
            
            // Redraw page
            Repaint();
            return true;
        }
        #endregion

        /// <summary>
        /// gets the pixel based GraphItem used for printing
        /// </summary>
        /// <returns>a List of GraphItems</returns>
        public List<GraphItem> GetPixelDataOnPage(Rectangle pageRect)
        {
            // Direct children of the root whose bounds intersect the page, of any item type;
            // nested items come with their parents.
            List<GraphItem> itemsPrint = new List<GraphItem>();

            GraphItem root = this.Doc.RootItem;
            if (root != null)
            {
                foreach (GraphItem gi in root.Children)
                {
                    if (pageRect.IntersectsWith(gi.BoundingRect))
                    {
                        itemsPrint.Add(gi);
                    }
                }
            }

            return itemsPrint;
        }
        public List<GraphItemRichText> GetRTFOnPage(Rectangle pageRect)
        {
            // Like GetPixelDataOnPage but keeps only rich text items.
            List<GraphItemRichText> itemsRTF = new List<GraphItemRichText>();

            GraphItem root = this.Doc.RootItem;
            if (root != null)
            {
                foreach (GraphItem gi in root.Children)
                {
                    if (gi is GraphItemRichText && pageRect.IntersectsWith(gi.BoundingRect))
                    {
                        itemsRTF.Add(gi as GraphItemRichText);
                    }
                }
            }

            return itemsRTF;
        }

        public Image CreatePrintImage( Rectangle pageRect, IEnumerable<GraphItem> printItems, PointF dpi, DrawTarget target )
        {
            // Only exports with a transparent item anywhere in the tree fall back to a bitmap;
            // printing uses a metafile, except on Mono, whose GDI+ records nothing into one.
            if ( ( target == DrawTarget.Export && !CanExportItemsAsMetafile( printItems ) ) || Utils.Helpers.IsMono )
            {
                return CreatePrintImageBitmap( pageRect, printItems, dpi, target );
            }
            else
            {
                return CreatePrintImageMetafile( pageRect, printItems, target );
            }
        }

        private Image CreatePrintImageMetafile( Rectangle pageRect, IEnumerable<GraphItem> printItems, DrawTarget target )
        {
            Metafile m;
            using ( Graphics g = this.GetGraphicsUnscaled )
            {
                // The canvas device context only serves as the reference for the metafile's
                // resolution and is released before any drawing starts.
                IntPtr ipHdc = g.GetHdc();
                // One extra pixel in each direction keeps lines on the page's right and bottom
                // edges inside the frame.
                Rectangle r = new Rectangle( 0, 0, pageRect.Width + 1, pageRect.Height + 1 );
                // EmfPlusDual stores both EMF+ and plain EMF records, so readers that support only
                // EMF can still display it.
                m = new Metafile( ipHdc, r, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual );
                g.ReleaseHdc( ipHdc );
            }

            using ( Graphics g = Graphics.FromImage( m ) )
            {
                g.SmoothingMode = SmoothingMode.HighQuality;

                // Shifts the page origin to 0,0; no zoom is applied, so items are drawn at world
                // size.
                g.TranslateTransform( -pageRect.X, -pageRect.Y );

                DrawContext dc = new DrawContext( g, target, DrawDevice.Metafile, DrawFlags.Normal );

                foreach ( GraphItem item in printItems )
                {
                    item.Draw( dc );
                }
            }
            return m;
        }

        private Image CreatePrintImageBitmap( Rectangle pageRect, IEnumerable<GraphItem> printItems, PointF dpi, DrawTarget target )
        {
            float imageDpiX = dpi.X;
            float imageDpiY = dpi.Y;

            Graphics g = this.GetGraphicsUnscaled;
            float screenDpiX = g.DpiX;
            float screenDpiY = g.DpiY;
            g.Dispose();

            // Target DPI over screen DPI. Example: 300 dpi on a 96 dpi screen gives 3.125, so an
            // 800x600 page becomes a 2500x1875 bitmap.
            float factorX = imageDpiX / screenDpiX;
            float factorY = imageDpiY / screenDpiY;

            Rectangle scaledRect = new Rectangle(
                (int)(pageRect.X * factorX),
                (int)(pageRect.Y * factorY),
                (int)(pageRect.Width * factorX),
                (int)(pageRect.Height * factorY));

            Bitmap m = new Bitmap( scaledRect.Width, scaledRect.Height );
            m.SetResolution(imageDpiX, imageDpiY);
            g = Graphics.FromImage( m );
            DrawContext dc = new DrawContext( g, target, DrawDevice.Image, DrawFlags.Normal );
            g.SmoothingMode = SmoothingMode.HighQuality;
            // With the default prepend order the translation applies first, then the scale, so the
            // page origin maps to 0,0 before enlargement.
            g.ScaleTransform(factorX, factorY);
            g.TranslateTransform(-pageRect.X, -pageRect.Y);

            foreach ( GraphItem item in printItems )
            {
                item.Draw( dc );
            }
            g.Dispose();

            return m;
        }

        private bool CanExportItemsAsMetafile( IEnumerable items )
        {
            // Depth-first over items and all their descendants; one transparent item anywhere
            // makes the whole set unsuitable. An empty set returns true.
            foreach ( GraphItem item in items )
            {
                if ( !CanExportItemAsMetafile( item ) )
                    return false;

                if ( ! CanExportItemsAsMetafile( item.Children ) )
                    return false;
            }
            return true;
        }

        private bool CanExportItemAsMetafile( GraphItem item )
        {
            // emf+ saves transparency incorrectly
            ISupportsTransparency transparent = item as ISupportsTransparency;
            // Only items that implement the transparency interface and report transparency block
            // metafile export.
            if ( transparent != null && transparent.IsTransparent )
                return false;

            return true;
        }

        #region auf den angegebenen Punkt wird geprüft, ob ein GrapItem vorhanden ist
        /// <summary>
        /// gets the current item at point position
        /// </summary>
        /// <param name="logPoint">the point that should be checked</param>
        /// <returns>the found GraphItem o NULL, if none found</returns>
        public GraphItem ObjectAt(Point logPoint, HitMode hitMode)
        {
            if (this.Doc != null)
            {
                GraphItem root = this.Doc.RootItem;
                if (root != null)
                {
                    // gMin starts as the root and HitTestSmallestItem may replace it; if it is
                    // still the root, nothing was hit, so the root itself is never returned.
                    GraphItem gMin = root;
                    root.HitTestSmallestItem(this, logPoint, hitMode, ref gMin);

                    if (gMin != root)
                    {
                        return gMin;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// returns a list wich contains all GrapItems, which are inside the given rect
        /// </summary>
        public List<GraphItem> ObjectsInside( RectangleF logRect )
        {
            List<GraphItem> olItems = new List<GraphItem>();

            if (this.Doc != null)
            {
                GraphItem root = this.Doc.RootItem;
                if (root != null)
                {
                    foreach (GraphItem g in root.Children)
                    {
                        // Each top-level item appends its matches to the shared list, so the
                        // result collects hits from all subtrees in child order.
                        g.ObjectAt( logRect, ref olItems ); 
                    }
                }
            }

            return olItems;
        }
        #endregion
        
        /// <summary>
        /// gets the next/previous item of the current selection
        /// </summary>
        /// <param name="selection">the current selection or NULL</param>
        /// <param name="forward">the direction of the query</param>
        /// <returns>the item before/after the current item</returns>
        /// <remarks>
        /// if the selection is NULL, the first item is returned
        /// if the first item is selected, with select backwards NULL is returned
        /// if the last item is selected, with select forward, the first item is returned
        /// </remarks>
        public GraphItem GetNextItem( GraphItem selection, bool forward )
        {
            if ( this.Doc == null ) 
                return null;

            if ( this.Doc.RootItem == null )
                return null;

            GraphItem retVal = null;
            // The order is that of ChildrenRecursive, which includes nested items.
            ReadOnlyCollection<GraphItem> collItems = this.Doc.RootItem.ChildrenRecursive;
            
            if ( selection != null && collItems != null )
            {
                // A selection that is not in the collection returns null rather than the first
                // item.
                int indexCurrent = collItems.IndexOf( selection );
                if ( indexCurrent >= 0 )
                {
                    int next = indexCurrent + ( forward ? 1 : -1 );
                    // C# remainder keeps the dividend's sign: forward from the last of 5 gives 5 %
                    // 5 = 0 and wraps to the first item, but backward from index 0 gives -1, which
                    // fails the range check and returns null. Count is at least 1 here, so there
                    // is no division by zero.
                    next %= collItems.Count;
                    if ( next >= 0 && next < collItems.Count )
                    {
                        retVal = collItems[next];
                    }
                }
            }
            else if ( collItems != null && collItems.Count > 0 )
            {
                retVal = collItems[0];
            }
            return retVal;
        }

        protected override bool IsInputKey( Keys keyData )
        {
            bool isInputKey = true;

            switch ( keyData )
            {
                // Tab, the arrow keys and Shift are treated as input keys, so they reach OnKeyDown
                // and the canvas instead of moving focus. keyData includes modifiers, so a
                // combination such as Shift+Tab does not match these cases and goes to the base
                // decision.
                case Keys.Tab:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Shift:
                    break;
                default:
                    isInputKey = base.IsInputKey( keyData );
                    break;
            }
            return isInputKey;
        }
    }
    #endregion
}
