/*
 * Holds one document's page setup: paper size, four margins and orientation. It converts this to
 * and from a document node's info entries and a PrintDocument, and gives paper size and printable
 * margin bounds in a requested unit. Setters mark the settings modified once after construction
 * and tell the document manager. The file also defines document filters: one that passes every
 * node, one that excludes a single node, and one that combines filters with AND or OR, both as a
 * predicate and as a lazy enumeration over a node list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Doc
{
	public class DocPageSettings
	{
		#region Private Members

		/// <summary>
		/// Defaults used when no node or print document supplies values; the conversions below
		/// treat all stored values as GraphicsUnit.Display.
		/// </summary>
		private int m_paperSizeWidth = 827;
		private int m_paperSizeHeight = 1169;
		private int m_margin_top = 100;
		private int m_margin_bottom = 100;
		private int m_margin_left = 100;
		private int m_margin_right = 100;
		private bool m_landscape;
		/// <summary>
		/// Three states: -1 while a constructor runs, so that setters called during construction
		/// through SetDocPageSettingsFromPrintDoc record nothing; 0 when unchanged; 1 when changed.
		/// Every constructor ends by setting 0.
		/// </summary>
		private int m_modified = -1;

		public bool Modified
		{
			get { return ( m_modified == 1 ); }
		}

		private void SetModified()
		{
			// Only the first change from the clean state notifies the document manager; later
			// changes, and changes while the value is -1, do nothing here.
			if ( m_modified == 0 ) {
				m_modified = 1;

				AppData.DocMgr.UpdateModified();
			}
		}

		#endregion Private Members

		public int PaperSizeWidth
		{
			get { return m_paperSizeWidth; }
			set {
				// Assigning the current value is ignored and does not mark the settings modified;
				// the other setters follow the same rule.
				if ( m_paperSizeWidth != value ) {
					m_paperSizeWidth = value;
					SetModified();
				}
			}
		}

		public int PaperSizeHeight
		{
			get { return m_paperSizeHeight; }
			set {
				if ( m_paperSizeHeight != value ) {
					m_paperSizeHeight = value;
					SetModified();
				}
			}
		}

		public int MarginTop
		{
			get { return m_margin_top; }
			set {
				if ( m_margin_top != value ) {
					m_margin_top = value;
					SetModified();
				}
			}
		}

		public int MarginBottom
		{
			get { return m_margin_bottom; }
			set {
				if ( m_margin_bottom != value ) {
					m_margin_bottom = value;
					SetModified();
				}
			}
		}

		public int MarginLeft
		{
			get { return m_margin_left; }
			set {
				if ( m_margin_left != value ) {
					m_margin_left = value;
					SetModified();
				}
			}
		}

		public int MarginRight
		{
			get { return m_margin_right; }
			set {
				if ( m_margin_right != value ) {
					m_margin_right = value;
					SetModified();
				}
			}
		}

		public bool Landscape
		{
			get { return m_landscape; }
			set {
				if ( m_landscape != value ) {
					m_landscape = value;
					SetModified();
				}
			}
		}

		public DocPageSettings() {
			// Unmodified
			m_modified = 0;
		}

		public DocPageSettings(DocNode docNode) {
			// A null node, or one that is not a document, keeps all defaults. Each entry is read
			// only if it is present and, for size and margins, of the expected type; otherwise
			// that default stays.
			if ( docNode != null && docNode.IsDoc )
			{
				// Paper Size
				object objPaperSize = docNode.GetInfo( DocNodeInfo.DocPagePaperSize );
				if ( objPaperSize != null && objPaperSize is Size )
				{
					Size paperSize = (Size) objPaperSize;
					m_paperSizeWidth = paperSize.Width;
					m_paperSizeHeight = paperSize.Height;
				}

				// Margins
				object objMargins = docNode.GetInfo( DocNodeInfo.DocPageMargins );
				if ( objMargins != null && objMargins is Margins )
				{
					// Margins
					Margins docMargins = (Margins) objMargins;
					m_margin_left = docMargins.Left;
					m_margin_right = docMargins.Right;
					m_margin_top = docMargins.Top;
					m_margin_bottom = docMargins.Bottom;
				}

				// Landscape
				object objLandscape = docNode.GetInfo( DocNodeInfo.DocPageLandscape );
				if ( objLandscape != null )
                {
					m_landscape = (bool) objLandscape;
                }
			}

			// Unmodified
			m_modified = 0;
		}

		public DocPageSettings(PrintDocument printDoc) {
			// PrintDoc
			SetDocPageSettingsFromPrintDoc( printDoc );

			// Unmodified
			m_modified = 0;
		}

		/// <summary>
		/// Writes all three entries every time, then marks the settings clean without calling the
		/// document manager.
		/// </summary>
		public void SaveToDocNode(DocNode docNode)
		{
			// Size
			docNode.SetInfo( DocNodeInfo.DocPagePaperSize, new Size( m_paperSizeWidth, m_paperSizeHeight ) );

			// Margins
			docNode.SetInfo( DocNodeInfo.DocPageMargins, new Margins( m_margin_left, m_margin_right, m_margin_top, m_margin_bottom ) );

			// Landscape
			docNode.SetInfo( DocNodeInfo.DocPageLandscape, m_landscape );

			// Unmodified
			m_modified = 0;
		}

		/// <summary>
		/// Goes through the property setters, so a change after construction marks the settings
		/// modified; a null print document changes nothing.
		/// </summary>
		public void SetDocPageSettingsFromPrintDoc(PrintDocument printDoc)
		{
			if ( printDoc != null ) {
				// Landscape
				Landscape = printDoc.DefaultPageSettings.Landscape;

				// Paper Size
				PaperSizeWidth = printDoc.DefaultPageSettings.PaperSize.Width;
				PaperSizeHeight = printDoc.DefaultPageSettings.PaperSize.Height;

				// Margins
				MarginTop = printDoc.DefaultPageSettings.Margins.Top;
				MarginBottom = printDoc.DefaultPageSettings.Margins.Bottom;
				MarginLeft = printDoc.DefaultPageSettings.Margins.Left;
				MarginRight = printDoc.DefaultPageSettings.Margins.Right;
			}
		}

		public PrintDocument GetPrintDoc()
		{
			PrintDocument printDoc = null;
			try {
				// New Print Document
				printDoc = new PrintDocument();
				// A print document for an invalid printer yields null.
				PrinterSettings printerSettings = printDoc.DefaultPageSettings.PrinterSettings;
				if ( printerSettings.IsValid ) {
					// Paper Size
					int paperSizeCount = printerSettings.PaperSizes.Count;
					// Takes the first printer paper size whose width and height both match
					// exactly; if none matches, the printer's default paper size stays.
					for ( int index = 0; index < paperSizeCount; index++ ) {
						if ( printerSettings.PaperSizes[index].Width == PaperSizeWidth && printerSettings.PaperSizes[index].Height == PaperSizeHeight ) {
							printDoc.DefaultPageSettings.PaperSize = printerSettings.PaperSizes[index];
							break;
						}
					}

					// Margins
					printDoc.DefaultPageSettings.Margins.Top = MarginTop;
					printDoc.DefaultPageSettings.Margins.Bottom = MarginBottom;
					printDoc.DefaultPageSettings.Margins.Left = MarginLeft;
					printDoc.DefaultPageSettings.Margins.Right = MarginRight;

					// Landscape
					printDoc.DefaultPageSettings.Landscape = Landscape;
				}
				else {
					printDoc = null;
				}
			}
			catch {
			}
			return printDoc;
		}

		public SizeF GetPaperSize(GraphicsUnit unitType)
		{
			return GetPaperSize( unitType, false );
		}

		/// <summary>
		/// Only the landscape argument swaps the result, not the Landscape property; for example,
		/// 827 by 1169 becomes 1169 by 827 before both are scaled by the same conversion.
		/// </summary>
		public SizeF GetPaperSize(GraphicsUnit unitType, bool landscape)
		{
			float width = 0;
			float height = 0;

			width = (float)DrawMetrics.ConvertUnit(this.PaperSizeWidth, GraphicsUnit.Display, unitType);
			height = (float)DrawMetrics.ConvertUnit(this.PaperSizeHeight, GraphicsUnit.Display, unitType);

			// Landscape
			if ( landscape ) {
				return new SizeF( height, width );
			}
			else {
				return new SizeF( width, height );
			}
		}

		/// <summary>
		/// Landscape swaps the paper's width and height while each margin keeps its side. Example
		/// in stored units with all margins 100 on 827 by 1169 paper: portrait gives
		/// 100,100,627,969 and landscape gives 100,100,969,627, each then scaled by the same
		/// conversion.
		/// </summary>
		public RectangleF GetMarginBounds(GraphicsUnit unitType)
		{
			float marginTop = (float)DrawMetrics.ConvertUnit(MarginTop, GraphicsUnit.Display, unitType);
			float marginBottom = (float)DrawMetrics.ConvertUnit(MarginBottom, GraphicsUnit.Display, unitType);
			float marginLeft = (float)DrawMetrics.ConvertUnit(MarginLeft, GraphicsUnit.Display, unitType);
			float marginRight = (float)DrawMetrics.ConvertUnit(MarginRight, GraphicsUnit.Display, unitType);
			float paperWidth = (float)DrawMetrics.ConvertUnit(PaperSizeWidth, GraphicsUnit.Display, unitType);
			float paperHeight = (float)DrawMetrics.ConvertUnit(PaperSizeHeight, GraphicsUnit.Display, unitType);

			float boundsX = 0;
			float boundsY = 0;
			float boundsWidth = 0;
			float boundsHeight = 0;

			if ( Landscape ) {
				boundsX = marginLeft;
				boundsY = marginTop;
				boundsWidth = paperHeight - marginLeft - marginRight;
				boundsHeight = paperWidth - marginTop - marginBottom;
			}
			else {
				boundsX = marginLeft;
				boundsY = marginTop;
				boundsWidth = paperWidth - marginLeft - marginRight;
				boundsHeight = paperHeight - marginTop - marginBottom;
			}

			return new RectangleF( new PointF( boundsX, boundsY ), new SizeF( boundsWidth, boundsHeight ) );
		}

		public Rectangle GetMarginBounds()
		{
			Rectangle boundsRectangle = Rectangle.Round(this.GetMarginBounds(GraphicsUnit.Pixel));
			// An all-zero rounded rectangle is replaced by fixed fallback bounds.
			if (boundsRectangle == Rectangle.Empty)
			{
				// Use default if create fails
				boundsRectangle = new Rectangle( 96, 96, 605, 931 );
			}

			return boundsRectangle;
		}
	}

    /// <summary>
    /// Passes every node, and OnFilterDocNodes returns the list unchanged.
    /// </summary>
    [Serializable]
    public class DocFilterAll : DocFilter
    {
        public override bool FilterDocNode(DocNode node)
        {
            return true;
        }

        protected override System.Collections.IEnumerable OnFilterDocNodes(System.Collections.IEnumerable nodeList)
        {
            return nodeList;
        }

        public override bool CanFilterAfterRecent()
        {
            return true;
        }
    }

    [Serializable]
    public class DocFilterAllExcept : DocFilter
    {
        public DocFilterAllExcept( DocNode excludedNode ) {
            m_excludedNode = excludedNode;
        }

        /// <summary>
        /// Compares by reference, so only that exact instance is dropped; a null excluded node
        /// drops only null entries.
        /// </summary>
        public override bool FilterDocNode(DocNode node)
        {
            return node != m_excludedNode;
        }

        /// <summary>
        /// True unless the excluded node is a document.
        /// </summary>
        public override bool CanFilterAfterRecent()
        {
            return m_excludedNode == null || ! m_excludedNode.IsDoc;
        }

        private DocNode m_excludedNode;
    }

    /// <summary>
    /// Combines filters with AND by default, or with OR when isOR is set; an empty list passes
    /// every node under AND and none under OR.
    /// </summary>
    [Serializable]
    public class DocFilterCombine : DocFilter
    {
        public DocFilterCombine(params DocFilter[] filters)
        {
            m_filters = filters;
            m_isOR = false;
        }

        public DocFilterCombine(bool isOR, params DocFilter[] filters)
        {
            m_filters = filters;
            m_isOR = isOR;
        }

        public override bool FilterDocNode(DocNode node)
        {
            if (m_isOR)
            {
                foreach (DocFilter filter in m_filters)
                {
                    if (filter.FilterDocNode(node))
                        return true;
                }

                return false;
            }

            foreach (DocFilter filter in m_filters)
            {
                if (!filter.FilterDocNode(node))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Forwards the reset to every combined filter.
        /// </summary>
        public override void ResetFilter()
        {
            foreach (DocFilter filter in m_filters)
            {
                filter.ResetFilter();
            }
        }

        protected override System.Collections.IEnumerable OnFilterDocNodes(System.Collections.IEnumerable nodeList)
        {
            return new FilterCombineEnumerable(nodeList, m_filters, m_isOR);
        }

        /// <summary>
        /// True only if every part allows it; an empty list gives true.
        /// </summary>
        public override bool CanFilterAfterRecent()
        {
            foreach (DocFilter filter in m_filters)
            {
                if (!filter.CanFilterAfterRecent())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// OR is not supported. AND folds each part's query into the first one's through Combine,
        /// which reads m_filters[0], so at least one filter is needed.
        /// </summary>
        public override DocFilterQuery FilterQuery()
        {
            if (m_isOR)
                throw new NotImplementedException();

            DocFilterQuery filterQuery = m_filters[0].FilterQuery();
            for (int i = 1; i < m_filters.Length; i++)
                filterQuery.Combine(m_filters[i].FilterQuery());
            return filterQuery;
        }

        private DocFilter[] m_filters;
        private bool m_isOR;

        /// <summary>
        /// Lazy: each GetEnumerator wraps a new enumerator over the node list, so the filters run
        /// as the result is iterated.
        /// </summary>
        private class FilterCombineEnumerable : System.Collections.IEnumerable
        {
            public FilterCombineEnumerable(System.Collections.IEnumerable nodeList, DocFilter[] filters, bool isOR)
            {
                m_nodeList = nodeList;
                m_filters = filters;
                m_isOR = isOR;
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                return new FilterCombineEnumerator(m_nodeList.GetEnumerator(), m_filters, m_isOR);
            }

            private System.Collections.IEnumerable m_nodeList;
            private DocFilter[] m_filters;
            private bool m_isOR;
        }

        private class FilterCombineEnumerator : System.Collections.IEnumerator
        {
            public FilterCombineEnumerator(System.Collections.IEnumerator nodeList, DocFilter[] filters, bool isOR)
            {
                m_nodeList = nodeList;
                m_filters = filters;
                m_isOR = isOR;
            }

            #region IEnumerator Members

            public void Reset()
            {
                m_nodeList.Reset();
            }

            /// <summary>
            /// The underlying item, on which MoveNext has stopped only if that node passed.
            /// </summary>
            public object Current
            {
                get { return m_nodeList.Current; }
            }

            /// <summary>
            /// Advances the underlying enumerator until a node passes. Each item is cast to
            /// DocNode, so the list must hold DocNodes. OR stops at the first filter that accepts;
            /// AND stops at the first that rejects.
            /// </summary>
            public bool MoveNext()
            {
                if (m_isOR)
                {
                    while (m_nodeList.MoveNext())
                    {
                        foreach (DocFilter filter in m_filters)
                        {
                            if (filter.FilterDocNode((DocNode) m_nodeList.Current))
                            {
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    while (m_nodeList.MoveNext())
                    {
                        int index = 0;
                        for (; index < m_filters.Length; index++)
                        {
                            if (!m_filters[index].FilterDocNode((DocNode) m_nodeList.Current))
                                break;
                        }

                        // index reaches the filter count only when no filter rejected the node;
                        // with three filters, a rejection at index 1 breaks with index 1 and the
                        // node is skipped.
                        if (index == m_filters.Length)
                            return true;
                    }

                }

                // Reached once the underlying list is exhausted.
                return false;
            }

            #endregion

            private System.Collections.IEnumerator m_nodeList;
            private DocFilter[] m_filters;
            private bool m_isOR;
        }
    }
}
