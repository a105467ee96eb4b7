/*
 * Holds one open exercise document in memory: its tree of drawn items, page settings, animation
 * data and the store node it is bound to. A document starts new with no node, is loaded from a
 * node, is copied from a template with cloned items and no bound node, or is imported from an
 * external transfer. Save writes back to the bound node when allowed; otherwise SaveAs asks for a
 * folder and name, creates or reuses the target node and rebinds to it. Modified combines the
 * dirty state of items, page settings and animation, and Close drops the node's cached contents
 * and any transfer.
 */
namespace ObdaRa.Coach.Doc
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Collections.Generic;
	using System.Windows.Forms;

	using ObdaRa.Shared.Tools;
	using ObdaRa.Coach.Frame;
	using ObdaRa.Coach.Options;
	using ObdaRa.Coach.Graph;
	using ObdaRa.Coach.Animation;
	using ObdaRa.Coach.Drawing;
	using ObdaRa.Coach.Utils;


	//---------------------------------------------------------------------
	public class Document
	{
		//---------------------------------------------------------------------
		[NonSerialized]
		private DocNode m_node;			// node that stores document - Do NOT serialize
		/// <summary>
		/// Header properties edited through ShowProperties for a document with no stored node;
		/// SaveAs copies them to the node it saves into and then clears this field.
		/// </summary>
		private DocNode m_nodeProp;		// new node for a new document but user has changed the properties 
		private GraphItemRoot m_itemRoot;	// root of graphic items
		/// <summary>
		/// Set only for documents opened from a DocTransfer; while it is set, IsExternal is true
		/// and Save always goes through SaveAs.
		/// </summary>
		private DocTransfer m_transferExt;
		/// <summary>
		/// Null until a template supplies it or PageSettings builds it on first use from m_node.
		/// </summary>
		private DocPageSettings m_pageSettings;
		private AnimationData m_animation;	// animation and simulation data

        private IUndoManager _undoManager = null;

		//---------------------------------------------------------------------
		public Document()
		{
			// new empty document
			m_itemRoot = new GraphItemRoot();
		}

		//---------------------------------------------------------------------
		public Document(DocNode node)
		{
			Load(node, false);
		}

		//---------------------------------------------------------------------
		public Document(DocNode node, bool fromTemplate)
		{
			if (node == null)
			{
				// new empty document
				m_itemRoot = new GraphItemRoot();
				return;
			}
			else
			{
				Load(node, fromTemplate);
			}
		}

		//---------------------------------------------------------------------
		public Document(DocTransfer transferExt)
		{
			// external document from Tools/Message
			m_transferExt = transferExt;
			DocNode node = transferExt.GetDocument();
			Load(node, false);
		}

		//---------------------------------------------------------------------
		private void Load(DocNode node, bool fromTemplate)
		{
			m_nodeProp = null;

			// A template is never bound as m_node, so a later Save falls through to SaveAs and the
			// template is not overwritten.
			if (!fromTemplate)
				m_node = node;

			m_itemRoot = (GraphItemRoot)node.GetDocContents();

			// Cloning gives the copy new item IDs and leaves the template's contents untouched;
			// only the template's page format is taken from it.
			if (fromTemplate)
			{
				// copy root item and create new item IDs
				m_itemRoot = (GraphItemRoot)m_itemRoot.Clone();
				// read page format settings only from template
				m_pageSettings = new DocPageSettings(node);
			}
			node.SetLastAccess();

			// A copy of a non-empty template counts as unsaved work, so the user will be asked to
			// save it; a copy of an empty template starts unmodified.
			if (fromTemplate && m_itemRoot.HasChilds)
				Modified = true;

			// extern animation and simulation data
			if (!fromTemplate)
			{
				// Animation data is read only for a real document, never from a template, and is
				// initialised against this document before it is kept.
				AnimationData ani = node.GetInfo(DocNodeInfo.DocAnimationData) as AnimationData;
				if (ani != null)
				{
					ani.Init(this);
					m_animation = ani;
				}
			}
		}

		//---------------------------------------------------------------------
		public void Close()
		{
			if (m_node != null)
			{
                // Drops the item tree stored on the node by Load or SaveNode; the node itself
                // stays in the store.
                m_node.SetInfo(DocNodeInfo.DocContents, null);
			}

			if (m_transferExt != null)
			{
				// Nulling the transfer after disposing it makes a second Close skip this step.
				m_transferExt.Dispose();
				m_transferExt = null;
			}
		}

		//---------------------------------------------------------------------
		public bool Save()
		{
			// Saving in place needs a bound node, no pending external import and CanSave; new,
			// template-based and external documents, and those the user may not save, go through
			// SaveAs.
			if (m_node != null && m_transferExt == null && m_node.CanSave() && !m_node.IsExtern)
			{
				SaveNode(m_node);
				m_nodeProp = null;
				return true;
			}

			return SaveAs();
		}

		//---------------------------------------------------------------------
		public bool SaveAs()
		{
			// make a save as dialog
			DocNode folder;
			string name;
			DocNodeType docNodeType;

			if (! PromptSaveAs(out folder, out name, out docNodeType) )
				return false;

			// An existing external document with the chosen name is deleted and created again,
			// while an existing internal one is reused and overwritten.
			DocNode nodeSave = folder.FindDocByName(docNodeType, name);
			if (nodeSave != null && nodeSave.IsExtern)
			{
				nodeSave.Delete();
				nodeSave = null;
			}

			bool newDoc = (nodeSave == null);
			if (newDoc)
			{
				nodeSave = folder.CreateDoc(docNodeType, name);
				if (m_node != null)
				{
					// A newly created node takes over the header info of the currently bound node.
					nodeSave.CopyHeaderInfo(m_node);
				}
			}

			// A document that was never stored gets the properties entered through ShowProperties
			// instead.
			if (m_node == null && m_nodeProp != null)
			{
				nodeSave.CopyHeaderInfo(m_nodeProp);
			}
			bool success = false;
			// If SaveNode returns false or throws, the finally block removes a node that was
			// created here, so no empty document remains; a reused node is kept.
			try
			{
				success = SaveNode(nodeSave);
				if (! success)
					return false;
			}
			finally
			{
				if (!success)
				{
					if (newDoc)
						nodeSave.Remove();
				}
			}

			if (m_node != null && nodeSave != m_node)
			{
				// The previously bound node is dropped from the document, so its cached item tree
				// is cleared before rebinding to the saved node.
				m_node.SetInfo(DocNodeInfo.DocContents, null);
			}

			m_node = nodeSave;
			m_nodeProp = null;
			return true;
		}

		//---------------------------------------------------------------------
		private bool PromptSaveAs(out DocNode folder, out string name, out DocNodeType docNodeType)
		{
			folder = null;
			name = String.Empty;
			docNodeType = DocNodeType.DocExercise;
			// The dialog defaults to the bound document's type; an unbound document defaults to an
			// exercise.
			if (m_node != null && m_node.IsDoc)
			{
				docNodeType = m_node.NodeType;
			}

			using (FormDocExplorer docSaveAs = FormDocExplorer.CreateSaveDialog())
			{
				docSaveAs.DefaultDocType = docNodeType;
				if (docSaveAs.ShowDialog() != DialogResult.OK)
					return false;

				folder = docSaveAs.GetSaveAsFolder();
				name = docSaveAs.GetSaveAsName();
				docNodeType = docSaveAs.GetSaveAsDocType();
				// Anything saved into an external folder is stored as DocExtern, whatever type was
				// chosen in the dialog.
				if (folder.IsExtern)
					docNodeType = DocNodeType.DocExtern;
				return true;
			}
		}

		//---------------------------------------------------------------------
		private bool SaveNode(DocNode node)
		{
			using (new BusyClass())
			{
				// Page settings are never written to external nodes.
				if (m_pageSettings != null && !node.IsExtern)
				{
					m_pageSettings.SaveToDocNode(node);
				}

				// IDs are generated before the root is attached, so every child has one when the
				// node is written.
				m_itemRoot.GenerateChildIDs();
				node.SetInfo(DocNodeInfo.DocContents, m_itemRoot);

				// save animation and simulation data
				node.SetInfo(DocNodeInfo.DocAnimationData, m_animation);

				if (m_transferExt != null)
				{
					// An external transfer must import into the node before saving; if it fails
					// nothing is saved. On success it is disposed, so IsExternal turns false and
					// later saves can go in place.
					if (! m_transferExt.ImportDoc(node))
						return false;
					m_transferExt.Dispose();
					m_transferExt = null;
				}

				node.Save();

				// The database store marks the items it wrote as saved; a plugin store only exports
				// them, so they are marked here once it has stored the node.
				if (node.IsExtern && node.ID != 0)
				{
					m_itemRoot.Modified = false;
					foreach (GraphItem item in m_itemRoot.ChildrenRecursive)
						item.Modified = false;
				}

				// The animation's Modified flag is reset here for every store.
				if (m_animation != null)   
					m_animation.Modified = false;
			}
			return true;
		}

		//---------------------------------------------------------------------
		public bool IsDocNode(DocNode node)
		{
			return (node == m_node);
		}
		//---------------------------------------------------------------------
		public DocNode Folder
		{
			get
			{
				return (m_node != null) ? m_node.Parent : null;
			}
		}
		//---------------------------------------------------------------------
		public DocNodeType NodeType
		{
			get
			{
				return (m_node != null) ? m_node.NodeType : DocNodeType.DocExercise;
			}
		}
		//---------------------------------------------------------------------
		public string Title
		{
			get
			{
				string title;
				// Falls back from the bound node to the property-only node and then to the
				// localised title for a new document.
				if (m_node != null)
					title = m_node.Name;
				else if (m_nodeProp != null)
					title = m_nodeProp.Name;
				else
					title = ResMgr.GetString("UI_Document_TitleNew");
				return title;
			}
		}
		//---------------------------------------------------------------------
		public string ViewTitle
		{
			get
			{
				string title = Title;
				// An asterisk marks unsaved changes, e.g. "Drill 3" is shown as "Drill 3*".
				if (Modified)
					title += '*';
				return title;
			}
		}
		//---------------------------------------------------------------------
		public string Author
		{
			get
			{
				string author;
				// Same fallback as Title, ending at the default author from the options for a
				// brand-new document.
				if (m_node != null)
					author = m_node.GetInfoString(DocNodeInfo.Author);
				else if (m_nodeProp != null)
					author = m_nodeProp.GetInfoString(DocNodeInfo.Author);
				else
					author = CoachOpt.DefaultAuthor;
				return author;
			}
		}
		//---------------------------------------------------------------------
		public string Description
		{
			get
			{
				string description;
				if (m_node != null)
					description = m_node.GetInfoString(DocNodeInfo.Note);
				else if (m_nodeProp != null)
					description = m_nodeProp.GetInfoString(DocNodeInfo.Note);
				else
					description = String.Empty;
				return description;
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// The GUID for this document.
		/// </summary>
		/// <remarks>
		/// This property returns the GUID for this document. Extern documents will
		/// NOT have a GUID assigned. Use DocNode.GetInfoString(DocNodeInfo.GUID)
		/// </remarks>
		public string GUID
		{
			get
			{
				if (m_node != null)
					return m_node.GetInfoString(DocNodeInfo.GUID);
				return String.Empty;
			}
		}
		//---------------------------------------------------------------------
		public bool IsExternal
		{
			get
			{
				return (m_transferExt != null);
			}
		}

		//---------------------------------------------------------------------
		public bool Modified
		{
			get
			{
				// True if any part reports changes; page settings count only once they have been
				// created.
				return ((m_pageSettings != null && m_pageSettings.Modified) ||
							(m_animation != null && m_animation.Modified) ||
							 m_itemRoot.IsDirty());
			}
			set
			{
				// Only items and animation are set, so modified page settings still make Modified
				// read true after Modified = false.
				m_itemRoot.Modified = value;
				if (this.m_animation != null)
				{
					this.m_animation.Modified = value;
				}
			}
		}
		//---------------------------------------------------------------------
		public void SetDirty()
		{
			m_itemRoot.SetDirty();
		}
		//---------------------------------------------------------------------
		public GraphItem RootItem
		{
			get
			{
				return m_itemRoot;
			}
			set
			{
				// The value is stored through an as-cast, so it must be a GraphItemRoot; an
				// existing animation is initialised again against the document.
				if (m_itemRoot != value)
				{
					m_itemRoot = value as GraphItemRoot;
					if (m_animation != null)
						m_animation.Init(this);
				}
			}
		}

		//---------------------------------------------------------------------
		public Size DocumentSize
		{
			get
			{
				if (m_itemRoot == null)
					return Size.Empty;

				// The rectangle's offset is added so the size reaches from the origin: a rectangle
				// at (10, 20) sized 100 x 50 gives 110 x 70.
				Rectangle r = m_itemRoot.GetBoundingRectWithChildren();
				Size docSize = r.Size;
				docSize.Width += r.X; 
				docSize.Height += r.Y; 
				return docSize;
			}
		}

		//---------------------------------------------------------------------
		public DocPageSettings PageSettings
		{
			get
			{
				if (m_pageSettings == null)
				{
					// Built on first use from the bound node, which is null for an unsaved
					// document.
					m_pageSettings = new DocPageSettings(m_node);
				}
				return m_pageSettings;
			}
		}
		//---------------------------------------------------------------------
		public Size PrintablePageSize
		{
			get
			{
				return PageSettings.GetMarginBounds().Size;
			}
		}

		//---------------------------------------------------------------------
		public IDocTransferable DocTransferable
		{
			get
			{
				return m_node;
			}
		}

		//---------------------------------------------------------------------
		public ObdaRa.Coach.Animation.AnimationData Animation
		{
			get
			{
				return m_animation;
			}

			set
			{
				if (m_animation != value)
				{
					m_animation = value;
					// For a bound document the new animation data goes onto the node at once,
					// before any save.
					if (m_node != null)
						m_node.SetInfo(DocNodeInfo.DocAnimationData, value);

					if (m_animation != null)
						m_animation.Init(this);
				}
			}
		}

		//---------------------------------------------------------------------
		public bool HasExternalLinks
		{
			get
			{
				// Walks all descendants and stops at the first external link item.
				foreach (GraphItem item in RootItem.ChildrenRecursive)
				{
					if (item is GraphItemLinkExt)
						return true;
				}
				return false;
			}
		}

		//---------------------------------------------------------------------
		public bool ShowProperties()
		{
			bool readOnly = false;
			DocNode node = m_node;
			if (node == null)
			{
				// new document
				if (m_nodeProp == null)
					m_nodeProp = new DocNodeDoc(DocNodeType.DocExercise, Title);
				node = m_nodeProp;
			}
			else
			{
				// only the owner can change protection
				if (! m_node.CanSave())
					readOnly = true;
			}

			using (FormDocProp formDocProp = new FormDocProp(node, readOnly))
			{
				// Returns false on cancel and true on OK; no further step is taken here.
				if (formDocProp.ShowDialog() != DialogResult.OK)
					return false;
			}

			return true;
		}

		//---------------------------------------------------------------------
		public void OnDeletedCategory(int idCat)
		{
			m_itemRoot.OnDeletedCategory(idCat);
		}

		//---------------------------------------------------------------------
		public void Draw(DrawContext d)
		{
			if (d.IsDrawingToVideoFrame)
			{
				//---- draw to video frame (clip or VCR like video frame)
				if (d.VideoViewPort.Left != 0 || d.VideoViewPort.Top != 0 || d.VideoScale != 1.0f)
				{
					Matrix canvasTransform = d.Graphics.Transform;

					canvasTransform.Translate(-d.VideoViewPort.Left, -d.VideoViewPort.Top);
					canvasTransform.Scale(d.VideoScale, d.VideoScale);
					d.Graphics.Transform = canvasTransform;
					canvasTransform.Dispose();
				}
			}

			m_itemRoot.Draw(d);
		}

        public IUndoManager UndoManager
        {
            get 
            {
                // Created on first access, one stack per document.
                if (_undoManager == null)
                {
                    _undoManager = new UndoManagerStack();
                }

                return _undoManager;
            }
        }

        public IDocEnv GetOrigianlDocImportEnv() 
        {
            // The bound node's import environment, or null for a document with no node.
            if (m_node != null)
            {
                return m_node.m_importEnv;
            }

            return null;
        }

		//---------------------------------------------------------------------
	} // Document
}
