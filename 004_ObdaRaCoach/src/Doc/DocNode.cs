using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Diagnostics;

using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Provides an abstract base class for all document nodes.
	/// </summary>
	[Serializable]
	public abstract class DocNode : IDocTransferable
	{
		/// <summary>
		/// The current state of the node. This is treated as a bit field, we're just
		/// using the enum for the bits we need in our lifetime.
		/// </summary>
		[Flags]
		private enum NodeState
		{
			Uninitialized		= 0,
			Initialized			= 1
			// Values 2, 4, 8, 16, etc., available for future use.
		}
		/// <Summary>
		/// The curent state of the node.
		/// </Summary>
		private NodeState	m_state;
		/// <summary>
		/// The display name of the node. The name is derived from the actual data
		/// for this node.
		/// </summary>
		private string m_name = string.Empty;
		/// <summary>The parent node of this node, or null if this node is a top level node.</summary>
		private DocNode	m_parent;
		/// <summary>The document environment of a pending import, or null.</summary>
		public IDocEnv m_importEnv;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocNode"/> class.
		/// </summary>
		protected DocNode()
		{
		}
		/// <summary>A mapping from Type to DocNodeType.</summary>
		private static Hashtable	m_mapType2DocNodeType;
		/// <summary>
		/// Construct the m_mapType2DocNodeType static table.
		/// </summary>
		static DocNode()
		{
			m_mapType2DocNodeType = new Hashtable();

			m_mapType2DocNodeType[typeof(DocNodeRoot)]				= DocNodeType.Root;

			m_mapType2DocNodeType[typeof(DocNodeFolderContents)]	= DocNodeType.FolderContents;
			m_mapType2DocNodeType[typeof(DocNodeFolderRecent)]		= DocNodeType.FolderRecent;
			m_mapType2DocNodeType[typeof(DocNodeFolderAll)]			= DocNodeType.FolderAll;

			m_mapType2DocNodeType[typeof(DocNodeFolderUser)]		= DocNodeType.FolderUser;

			m_mapType2DocNodeType[typeof(DocNodeFolderExtDS)]		= DocNodeType.FolderExtDS;


			m_mapType2DocNodeType[typeof(DocNodeFolderSearch)]		= DocNodeType.FolderSearch;
			m_mapType2DocNodeType[typeof(DocNodeFolderActionSearch)] = DocNodeType.FolderActionSearch;
		}
		/// <summary>
		/// Determine if the node has been initialized.
		/// </summary>
		/// <returns>True if the node is initialized, false if not.</returns>
		protected bool IsInitialized()
		{
			return (m_state & NodeState.Initialized) == NodeState.Initialized;
		}
		/// <summary>
		/// Set the initialized state of this node.
		/// </summary>
		/// <param name="bInit">True if initialized, false if not.</param>
		protected void SetInitialized(bool bInit)
		{
			if (bInit)
			{
				m_state |= NodeState.Initialized;
			}
			else
			{
				m_state &= ~NodeState.Initialized;
			}
		}
		/// <summary>
		/// Initialize this document node. Note that the node may or may not have already been initialized.
		/// </summary>
		/// <returns>True on success, false on failure.</returns>
		public bool Init()
		{
			if (!IsInitialized() && OnInit())
			{
				SetInitialized(true);
			}

			return IsInitialized();
		}
		// **************************************************
		// Following methods overridden
		// by derived classes as necessary.
		// **************************************************
		/// <summary>
		/// Initialize the node.
		/// </summary>
		/// <returns>True on success, false on failure.</returns>
		protected virtual bool OnInit()
		{
			// Derive from this method as needed to provide initialization
			// to nodes.

			return true;
		}

		/// <summary>
		/// Get the <see cref="DocNodeType"/> of this node.
		/// </summary>
		public DocNodeType NodeType
		{
			get	{ return OnGetNodeType(); }
		}
		/// <summary>
		/// Get the <see cref="DocNodeType"/> of this node.
		/// </summary>
		/// <remarks>
		/// Derived types rarely need to override this method.
		/// </remarks>
		protected virtual DocNodeType OnGetNodeType()
		{
			return DocNodeTypeFromType(this.GetType());
		}

		/// <summary>
		/// Identifies if this node is a <see cref="DocNodeFolder"/> node. 
		/// </summary>
		public virtual bool IsFolder
		{
			get	{ return false; }
		}

		/// <summary>
		/// Identifies if this node is a <see cref="DocNodeDoc"/> node.
		/// </summary>
		public virtual bool IsDoc
		{
			get	{ return false; }
		}
		/// <summary>
		/// Identifies if this node is a <see cref="DocNodeParentFolder"/> node.
		/// </summary>
		public virtual bool IsParentFolder
		{
			get { return false; }
		}
		/// <summary>
		/// Identifies if this node is a <see cref="DocNodeActionFolder"/> node.
		/// </summary>
		public virtual bool IsActionFolder
		{
			get { return false; }
		}
		public virtual int ID
		{
			get { return 0; }
		}

		/// <summary>
		/// Get the display name for this node.
		/// </summary>
		/// <remarks>
		/// The name is derived from the values in the 'Name' field in the
		/// data tables for the datasets.
		/// </remarks>
		public string Name
		{
			get	{ return m_name; }
		}

		// ********************
		// Info methods.
		// ********************
		/// <summary>
		/// Get a information value for this node.
		/// </summary>
		/// <param name="info">
		/// The information to retrieve.
		/// </param>
		/// <returns>
		/// The information value, or null if the node does not provide that
		/// information value.
		/// </returns>
		public Object GetInfo(DocNodeInfo info)
		{
			return OnGetInfo(info);
		}
		/// <summary>
		/// Gets a string representation of the specificed info.
		/// </summary>
		/// <param name="info">
		/// The info as determined by the GetInfo method.
		/// </param>
		/// <returns>
		/// The string representation, or a blank string if the info does not
		/// exist or is null.
		/// </returns>
		public string GetInfoString(DocNodeInfo info)
		{
			Object val = GetInfo(info);
			if (val == null)
			{
				return string.Empty;
			}
			else if (val is ObdaRa.Coach.Animation.AnimationData)
			{
				return ResMgr.GetString("UI_BoolFlag_Yes");
			}
			else
			{
				return val.ToString();
			}
		}
		/// <summary>
		/// Gets the DateTime info as a DateTime value.
		/// </summary>
		/// <remarks>
		/// Calls GetInfo to retrieve the specified info. Returns
		/// DateTime.MinValue if the info is null or not a DateTime.
		/// </remarks>
		/// <param name="info">The info to retrieive as a DateTime.</param>
		/// <returns>The DateTime info or DateTime.MinValue.</returns>
		public DateTime GetInfoDateTime(DocNodeInfo info)
		{
			Object val = GetInfo(info);
			if (val == null || !(val is DateTime))
			{
				return DateTime.MinValue;
			}
			else
			{
				return (DateTime)val;
			}
		}

		/// <summary>
		/// Get a 'Info' value for this node.
		/// </summary>
		/// <param name="info">
		/// The value to get.
		/// </param>
		/// <returns>
		/// The requested value.
		/// </returns>
		/// <remarks>Derived nodes will rarely need to override this method.</remarks>
		protected virtual Object OnGetInfo(DocNodeInfo info)
		{
			switch (info)
			{
				case DocNodeInfo.ID:
					return ID;

				case DocNodeInfo.Name:
					return Name;

				case DocNodeInfo.NodeType:
					return NodeType;

				case DocNodeInfo.ModificationTime:
					{
						// This is the LastWriteTime, or the CreationTime if
						// there is no LastWriteTime.
						Object val = this.OnGetInfo(DocNodeInfo.LastWriteTime);
						if (val == null)
						{
							val = this.OnGetInfo(DocNodeInfo.CreationTime);
						}
						return val;
					}
			}
			return null;
		}
		/// <summary>Set a 'Info' value for this node.</summary>
		/// <param name="info">The value to set.</param>
		/// <param name="val">The value to set.</param>
		public void SetInfo(DocNodeInfo info, Object val)
		{
			// Slip in a default value when setting ModificationTime to
			// set CreationTime if not already set.
			if (info == DocNodeInfo.ModificationTime)
			{
				if (OnGetInfo(DocNodeInfo.CreationTime) == null)
				{
					OnSetInfo(DocNodeInfo.CreationTime, val);
				}
			}

			OnSetInfo(info, val);
		}
		/// <summary>
		/// Set the value for the given 'info'.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="val">The value.</param>
		protected virtual void OnSetInfo(DocNodeInfo info, Object val)
		{
			if (info == DocNodeInfo.Name)
			{
				m_name = (val == null) ? string.Empty : val.ToString();
			}
			else
			{
				throw new System.ArgumentException("OnSetInfo argument not supported", "info");
			}
		}
		/// <summary>
		/// Copies the header info for this node from the one given.
		/// </summary>
		public void CopyHeaderInfo(DocNode nodeFrom)
		{
			CopyInfo(nodeFrom, DocNodeInfo.Note);
			CopyInfo(nodeFrom, DocNodeInfo.Author);
			CopyInfo(nodeFrom, DocNodeInfo.Categories);
			CopyInfo(nodeFrom, DocNodeInfo.DocPagePaperSize);
			CopyInfo(nodeFrom, DocNodeInfo.DocPageMargins);
			CopyInfo(nodeFrom, DocNodeInfo.DocPageLandscape);
			CopyInfo(nodeFrom, DocNodeInfo.DocAnimationData);
		}

		private void CopyInfo(DocNode nodeFrom, DocNodeInfo info)
		{
			object val = nodeFrom.GetInfo(info);
			if (val != null)
			{
				if (val is ICloneable)
				{
					val = ((ICloneable)val).Clone();
				}
				SetInfo(info, val);
			}
		}
		/// <summary>
		/// Get a string representation of this instance.
		/// </summary>
		/// <returns>
		/// A string representation.
		/// </returns>
		public override string ToString()
		{
			return m_name;
		}
		/// <summary>
		/// Convert a Type to a <see cref="DocNodeType"/> value using the
		/// table of known node types.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>The document node type.</returns>
		private static DocNodeType DocNodeTypeFromType(Type type)
		{
			if (!m_mapType2DocNodeType.Contains(type))
			{
				throw new System.NotImplementedException(string.Format("Unknown DocNodeType of \"{0}\"", type.Name));
			}

			return (DocNodeType)m_mapType2DocNodeType[type];
		}

		/// <summary>
		/// Sets the name to the one given.
		/// </summary>
		protected void SetName(string name)
		{
			m_name = (name != null) ? name : string.Empty;
		}
		/// <summary>
		/// Sets the name to the specificed resource string.
		/// </summary>
		/// <param name="res">The resource string.</param>
		protected void SetNameRes(string res)
		{
			m_name = ResMgr.GetString("UI_DocNodeType_" + res);
		}
		/// <summary>
		/// Sets the LastAccess field to the current time.
		/// </summary>
		/// <returns>Returns true if the access time was set, false if it
		/// was already set or were unable to set the access time for any
		/// other reason.</returns>
		public virtual bool SetLastAccess()
		{
			return false;
		}

		/// <summary>
		/// Finds the <see cref="IDocDS"/> for the node.
		/// </summary>
		/// <returns>Returns the <see cref="IDocDS"/>, or null if none is
		/// available.</returns>
		public virtual IDocDS GetDS()
		{
			if (m_parent != null)
			{
				return m_parent.GetDS();
			}
			else
			{
				return null;
			}
		}

		/// <summary>Get the unique identifier for TaskWindow navigation.</summary>
		/// <value>An unqiue identifier for this node.</value>
		public string MRUId
		{
			get
			{
				return string.Concat(NodeType.ToString(), '#', ID.ToString());
			}
		}
		/// <summary>
		/// Get the parent node.
		/// </summary>
		/// <value>The parent node, or null if this node is a top level node.</value>
		public DocNode Parent
		{
			get { return m_parent; }
		}
		/// <summary>
		/// Enumerates the children of this node.
		/// </summary>
		/// <value>An enumerator for the child nodes.</value>
		public IEnumerable Children
		{
			get { return GetChildren(DocFilter.FilterAll); }
		}
		/// <summary>
		/// Enumerates the immediate child documents.
		/// </summary>
		public IEnumerable ChildDocuments
		{
			get
			{
				DocFilter	filter = new DocFilterNodeType(DocNodeType.Doc);
				return GetChildren(filter);
			}
		}
		/// <summary>
		/// Enumerates the immediate child folders.
		/// </summary>
		public IEnumerable ChildFolders
		{
			get
			{
				DocFilter	filter = new DocFilterNodeType(DocNodeType.FolderUser);
				return GetChildren(filter, false);
			}
		}
		/// <summary>
		/// Enumerates the immediate children, but only those that pass the
		/// filter.
		/// </summary>
		/// <param name="filter">The filter to apply.</param>
		public IEnumerable GetChildren(DocFilter filter)
		{
			return GetChildren(filter, true);
		}
		/// <summary>
		/// Enumerates the descendant of the node.
		/// </summary>
		public IEnumerable Descendants
		{
			get { return GetDescendants(DocFilter.FilterAll); }
		}
		/// <summary>
		/// Enumerates the descendent documents.
		/// </summary>
		public IEnumerable DescendantDocuments
		{
			get { return GetDescendants(new DocFilterNodeType(DocNodeType.Doc)); }
		}
		/// <summary>
		/// Enumerates the descendent folders.
		/// </summary>
		public IEnumerable DescendantFolders
		{
			get { return GetDescendants(new DocFilterNodeType(DocNodeType.FolderUser)); }
		}
		/// <summary>
		/// Enumerates the descendents of this node, but only those that pass the
		/// filter.
		/// </summary>
		/// <param name="filter">The filter to apply.</param>
		public IEnumerable GetDescendants(DocFilter filter)
		{
			Init();
			return OnGetDescendants(filter);
		}

		/// <summary>
		/// True if the node has child nodes.
		/// </summary>
		public bool HasChildren
		{
			get
			{
				return (this.Children.GetEnumerator().MoveNext());
			}
		}
		/// <summary>
		/// Gets the level for this node. Top level nodes have a level of zero
		/// (0).
		/// </summary>
		public int Level
		{
			get
			{
				int nLevel = 0;
				for (DocNode node = m_parent; node != null; node = node.m_parent)
				{
					nLevel++;
				}

				return nLevel;
			}
		}
		/// <summary>
		/// Sets the child node's parent to this node.
		/// </summary>
		protected void SetChild(DocNode child)
		{
			child.m_parent = this;
		}
		/// <summary>
		/// Gets the root node.
		/// </summary>
		/// <returns></returns>
		private DocNodeRoot GetRoot()
		{
			return GetTopLevelNode() as DocNodeRoot;
		}
		/// <summary>
		/// Gets the tree.
		/// </summary>
		/// <returns></returns>
		public DocTree GetTree()
		{
			DocNodeRoot rootNode = GetRoot();
			if (rootNode != null)
			{
				return rootNode.Tree;
			}

			return null;
		}
		/// <summary>
		/// Gets the contents folder.
		/// </summary>
		/// <returns></returns>
		protected DocNodeFolderContents GetFolderContents()
		{
			DocNodeRoot rootNode = GetRoot();
			if (rootNode == null)
			{
				return null;
			}

			return (DocNodeFolderContents)rootNode.GetFolder(DocNodeType.FolderContents);
		}
		/// <summary>
		/// Gets the all docs folder.
		/// </summary>
		/// <returns></returns>
		protected DocNodeFolderAll GetFolderAll()
		{
			DocNodeRoot rootNode = GetRoot();
			if (rootNode == null)
			{
				return null;
			}

			return (DocNodeFolderAll)rootNode.GetFolder(DocNodeType.FolderAll);
		}
		/// <summary>
		/// Gets the top level node.
		/// </summary>
		/// <returns></returns>
		private DocNode GetTopLevelNode()
		{
			DocNode node = this;
			while (node.m_parent != null)
			{
				node = node.m_parent;
			}

			return node;
		}
		/// <remarks>
		/// This method simply calls the overridden protected method.
		/// </remarks>
		protected IEnumerable GetChildren(bool bInit)
		{
			return GetChildren(DocFilter.FilterAll, bInit);
		}
		/// <remarks>
		/// Calls the overridden protected method, but only initializes if requested.
		/// </remarks>
		protected IEnumerable GetChildren(DocFilter filter, bool bInit)
		{
			if (bInit)
			{
				Init();
			}
			return OnGetChildren(filter);
		}
		/// <summary>
		/// Enumerates the children of this node that passing the filter provided.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns>An enumeration of the children.</returns>
		protected virtual IEnumerable OnGetChildren(DocFilter filter)
		{
			return new EnumerateNothing();
		}
		/// <summary>
		/// Enumerates the descendants of this node, but only those that pass the
		/// filter given.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns>An enumeration of the descendants.</returns>
		protected virtual IEnumerable OnGetDescendants(DocFilter filter)
		{
			// Use the child enumeration to get the descendant nodes.
			return filter.FilterDocNodes(GetDescendantsEnumerable());
		}
		private IEnumerable GetDescendantsEnumerable()
		{
			return new EnumerableDescendants(this);
		}
		/// <summary>
		/// Determines if the given node is a member of this node's descendant nodes.
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public bool IsDescendantNode(DocNode node)
		{
			if (node == null)
			{
				return false;
			}

			foreach (DocNode d in Descendants)
			{
				if (d == node)
				{
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Finds a child folder with the given name.
		/// </summary>
		public DocNode FindFolderByName(String name)
		{
			return FindNodeByName(DocNodeType.FolderUser, name);
		}
		/// <summary>
		/// Finds a child doc with the given name.
		/// </summary>
		public DocNode FindDocByName(DocNodeType nodeType, String name)
		{
			return FindNodeByName(nodeType, name);
		}
		/// <summary>
		/// Finds a child node of the given type with the given name.
		/// </summary>
		/// <param name="nodeType">The type of node to search for.</param>
		/// <param name="name">The name of the node.</param>
		/// <returns></returns>
		private DocNode FindNodeByName(DocNodeType nodeType, String name)
		{
			DocFilter	filter = new DocFilterNodeType(nodeType);

			foreach (DocNode child in GetChildren(filter))
			{
				if (String.Compare(child.Name, name, true) == 0)
				{
					return child;
				}
			}

			return null;
		}
		public DocNode FindDescendantNodeById(DocNodeType nodeType, int id)
		{
			DocFilter	filter = new DocFilterNodeType(nodeType);

			foreach (DocNode node in GetDescendants(filter))
			{
				if (node.ID == id)
				{
					return node;
				}
			}
			
			return null;
		}
		/// <summary>
		/// Finds this node along path that
		/// starts at one of our child nodes and traverses to this node.
		/// </summary>
		public DocNode FindNodeByPath(DocNode node)
		{
			if (node == null)
			{
				return null;
			}

			DocNode nodeMyFolder;
			DocNode myParent = node.Parent;
			if (myParent != null && myParent.NodeType == DocNodeType.FolderUser)
			{
				nodeMyFolder = FindNodeByPath(myParent);
				if (nodeMyFolder == null)
				{
					return null;
				}
			}
			else
			{
				nodeMyFolder = this;
			}
			return nodeMyFolder.FindNodeByName(node.NodeType, node.Name);
		}
		/// <summary>
		/// Removes this node from its parents child collection.
		/// </summary>
		public void Remove()
		{
			if (m_parent != null)
			{
				m_parent.RemoveChild(this);
				m_parent = null;
			}
		}
		/// <summary>
		/// Removes the child node from this node's child collection.
		/// </summary>
		public virtual void RemoveChild(DocNode node)
		{
		}

		/// <summary>
		/// Gets or sets the SearchProfile associated with a node. The returned
		/// <see cref="DocFilterSearch"/> is a copy of the data stored with the
		/// node.
		/// </summary>
		/// <remarks>
		/// If not a search node, GetSearchProfile returns null.
		/// </remarks>
		public virtual DocFilterSearch SearchProfile
		{
			get { return null; }
			set { }
		}
		/// <summary>
		/// Gets the data for this node as an <see cref="IDocItem"/> when
		/// applicable.
		/// </summary>
		/// <returns>The item, or null.</returns>
		public virtual IDocItem GetDocContents()
		{
			return null;
		}
		/// <summary>
		/// Gets the data for this node as an <see cref="IDocItem"/> when
		/// applicable.
		/// </summary>
		IDocItem IDocTransferable.DocItem
		{
			get { return GetDocContents(); }
		}
		/// <summary>
		/// Translates DocEnv IDs and saves away the docEnv.
		/// </summary>
		void IDocTransferable.TranslateDocEnv(IDocEnv docEnv)
		{
			CategoryList categories = GetCategories();
			if (categories != null)
			{
				CategoryList newCategories = categories.TranslateCategories(docEnv);
				// If the translation results in a different category set, save it.
				if (newCategories != categories)
				{
					SetInfo(DocNodeInfo.Categories, newCategories);
				}
			}

			IDocItem	item = GetDocContents();
			if (item != null)
			{
				item.TranslateDocEnv(docEnv);
			}

			if (docEnv is DocEnvPrepareImport)
			{
				m_importEnv = docEnv;
			}
		}
		/// <summary>
		/// Gets the categories for this node, or null if the node can have no categories.
		/// </summary>
		/// <returns>Returns the category set, or null if this node does not store categories.</returns>
		public virtual CategoryList GetCategories()
		{
			return null;
		}
		/// <summary>
		/// Called by the UI to check if we the node can create a child node.
		/// </summary>
		public virtual bool CanCreateDoc()
		{
			return false;
		}
		/// <summary>Creates a child document node.</summary>
		/// <remarks>After calling CanCreateDoc, which indicates that CreateDoc will succeed, a
		/// call is made to CreateDoc, passing the type of node to create and a suggested name.</remarks>
		/// <param name="nodeType">The type of node to create.</param>
		/// <param name="name">The suggested name for the document.</param>
		public virtual DocNode CreateDoc(DocNodeType nodeType, string name)
		{
			throw new System.NotSupportedException(ResMgr.GetString("Messages_DocNode_NoFolderNode", Name));
		}

		public virtual bool IsExtern
		{
			get { return false; }
		}

		/// <summary>
		/// Called by the UI to check if we the node can create a folder.
		/// </summary>
		public virtual bool CanCreateFolder()
		{
			return false;
		}
		/// <summary>
		/// Creates a new folder.
		/// </summary>
		public virtual DocNode CreateFolder()
		{
			throw new System.NotSupportedException(ResMgr.GetString("Messages_DocNode_NoFolderNode", Name));
		}

		/// <summary>
		/// Gets if the node is in an editable data source.
		/// </summary>
		/// <returns></returns>
		protected bool IsEditable()
		{
			IDocDS	docDS = GetDS();

			return (docDS != null) && docDS.CanSave(ID);
		}

		/// <summary>
		/// Called by the UI to see if the node can be renamed.
		/// </summary>
		public virtual bool CanRename()
		{
			return false;
		}

		/// <summary>
		/// Combination of flags for <see cref="CheckValidChildName"/>.
		/// </summary>
		[Flags]
		public enum CheckNameFlags
		{
			/// <summary>Do not modify name or prompt.</summary>
			Test		= 0x0000,
			/// <summary>Correct name if invalid.</summary>
			Correct		= 0x0001,
			/// <summary>Make a dup name unique by renumbering old name.</summary>
			Renumber	= 0x0002,
			/// <summary>Prompt on failure.</summary>
			Prompt		= 0x0010
		}

		/// <summary>
		/// Determines if a name is valid for this parent and a type of child node.
		/// </summary>
		/// <param name="childNode">The child node making the check or null if the
		/// child node is a new node to be added.</param>
		/// <remarks>Checks for a valid name, then checks for duplicate. If the name is
		/// not valid, <see cref="NameMgr.MakeValidName"/> is called to 'correct' the name. If the name is
		/// a duplicate, <see cref="NameMgr.CheckDupName"/> is called to create a unique
		/// name.</remarks>
		private bool CheckValidChildName(DocNode childNode, DocNodeType childNodeType, ref string name, CheckNameFlags flags)
		{
			// The filter that will be used to find names that match this child node type.
			DocFilter filterExisting = null;
			// Construct a filter for existing names.
			if (childNodeType != DocNodeType.Unknown)
			{
				filterExisting = new DocFilterNodeType(childNodeType);
			}
			// If the childNode is to be ignored, make sure
			// to combine the type filter.
			DocFilter	filter;
			if (childNode != null)
			{
				filter = new DocFilterAllExcept(childNode);
				if (filterExisting != null)
				{
					filter = new DocFilterCombine(filter, filterExisting);
				}
			}
			else
			{
				filter = (filterExisting != null) ? filterExisting : DocFilter.FilterAll;
			}

			string newName = name;
			if (!NameMgr.IsValidName(name))
			{
				// Try to fix the name? If successful, prompt won't be done.
				name = (flags & CheckNameFlags.Correct) != 0 ? NameMgr.MakeValidName(name, string.Empty) : string.Empty;

				if (name.Length == 0)
				{
					if ((flags & CheckNameFlags.Prompt) != 0)
					{
						MsgBox.Show(ResMgr.GetString("Messages_DocNode_InvalidName", newName));
					}
					return false;
				}
			}

			if (NameMgr.CheckDupName(ref name, false, GetChildren(filter), (flags & CheckNameFlags.Renumber) != 0))
			{
				if ((flags & CheckNameFlags.Renumber) == 0)
				{
					if ((flags & CheckNameFlags.Prompt) != 0)
					{
						MsgBox.Show(ResMgr.GetString("Messages_DocNode_NameAlreadyExists", newName));
					}
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Rename this node.
		/// </summary>
		/// <returns>Returns true if the name was changed, false if not.</returns>
		public virtual bool UpdateName(ref string name)
		{
			if (m_name == name)
			{
				return false;
			}

			if (m_parent != null)
			{
				if (!m_parent.CheckValidChildName(this, NodeType, ref name, CheckNameFlags.Correct | CheckNameFlags.Prompt))
				{
					return false;
				}
			}

			SetName(name);
			if (CanSave())
			{
				Save(SaveScope.Node);
			}
			return true;
		}

		/// <summary>
		/// Notifications that a category was deleted from the document
		/// environment.
		/// </summary>
		/// <param name="idCat">The ID of the deleted category.</param>
		public virtual void OnDeletedCategory(int idCat)
		{
			foreach (DocNode child in this.GetChildren(false))
			{
				child.OnDeletedCategory(idCat);
			}
		}
		/// <summary>
		/// Returns true if the node can be saved
		/// </summary>
		/// <returns>True if we're able to save.</returns>
		public virtual bool CanSave()
		{
			return false;
		}
		/// <summary>
		/// Performs a save operation, automatically determining the scope based on
		/// the node's state.
		/// </summary>
		public void Save()
		{
			IDocDS	docDS = GetDS();
			OnSave(docDS, null, null, SaveScope.Default, 0);
			if (m_importEnv != null)
			{
				if (docDS is DocDSDb)
				{
					m_importEnv = null;
				}
			}
		}
		/// <summary>
		/// Performs a save operation to the source of this node using the
		/// specified scope.
		/// </summary>
		/// <param name="scope">The save scope.</param>
		public void Save(SaveScope scope)
		{
			OnSave(GetDS(), null, null, scope, 0);
		}
		/// <summary>
		/// Saves this node to a new location.
		/// </summary>
		/// <returns>
		/// Saves this node to a new location and returns that node.
		/// </returns>
		/// <param name="docDSTarget">The target DocDS.</param>
		/// <param name="docEnv">The document environment for the new document DB.</param>
		/// <param name="targetFolder">The parent folder for the save.</param>
		public DocNode SaveTo(IDocDS docDSTarget, IDocEnv docEnv, DocNode targetFolder)
		{
			SaveScope	scope = SaveScope.Default;
			SaveFlags	flags = 0;

			if (docDSTarget == null)
			{
				docDSTarget = GetDS();
			}
			else if (docDSTarget != GetDS())
			{
				scope = SaveScope.All;
				flags = SaveFlags.SaveCopy;
			}

			DocNode		nodeParent = null;
			if (targetFolder != null && targetFolder.IsParentFolder && targetFolder.GetDS() == docDSTarget)
			{
				nodeParent = targetFolder;
				scope &= ~SaveScope.Parent;
			}

			return OnSave(docDSTarget, docEnv, nodeParent, scope, flags);
		}
		void IDocTransferable.Transfer(IDocDS docDSTarget, IDocEnv docEnv, DocNode targetFolder)
		{
			this.SaveTo(docDSTarget, docEnv, targetFolder);
		}
		/// <summary>
		/// Scope determines the extent of a save operation.
		/// </summary>
		/// <remarks>Bit field values allow for creating dynamic save
		/// scopes.</remarks>
		[Flags]
		public enum SaveScope
		{
			Node			= 0x0001,
			Parent			= 0x0002,
			Contents		= 0x0004,
			Categories		= 0x0008,
			Default			= Node | Contents,
			All				= Node | Parent | Contents | Categories
		}
		/// <summary>
		/// Flags for node saving.
		/// </summary>
		[Flags]
		protected enum SaveFlags
		{
			SaveCopy		= 0x0001
		}
		/// <summary>
		/// Performs a save operation to the target specified. The scope determines
		/// the extent of the operation. The SaveFlags determine what additional
		/// steps need to taken.
		/// </summary>
		/// <param name="docDSTarget">The target.</param>
		/// <param name="docEnv">The document environment for the new document DB.</param>
		/// <param name="parent">The parent node into which the node is placed, or
		/// null if save to parent of node.</param>
		/// <param name="scope">The <see cref="SaveScope"/>.</param>
		/// <param name="flags">The <see cref="SaveFlags"/>.</param>
		protected virtual DocNode OnSave(IDocDS docDSTarget, IDocEnv docEnv, DocNode parent, SaveScope scope, SaveFlags flags)
		{
			throw new System.NotSupportedException(ResMgr.GetString("Messages_DocNode_NoSaveableNode", Name));
		}
		/// <summary>
		/// Convenience method for saving the parent save scope request.
		/// </summary>
		protected DocNode SaveParent(IDocDS docDSTarget, IDocEnv docEnv, DocNode parent, SaveScope scope, SaveFlags flags)
		{
			if ((scope & SaveScope.Parent) != 0 && m_parent != null && m_parent.CanSave())
			{
				DocNode		nodeParent = null;
				if (parent != null)
				{
					nodeParent = parent.Parent;
				}
				return m_parent.OnSave(docDSTarget, docEnv, nodeParent, scope, flags);
			}
			else if (parent != null || (flags & SaveFlags.SaveCopy) != 0)
			{
				// This is the case where there is a parent folder, but they don't want
				// to save the parent node, or there is a save copy and no parent folder,
				// then the parent folder is the save copy location.
				return parent;
			}
			else
			{
				// Simple node save to previous location.
				return m_parent;
			}
		}

		/// <summary>
		/// Returns true if the node can be deleted.
		/// </summary>
		public virtual bool CanDelete()
		{
			return false;
		}
		/// <summary>
		/// Gets text for a delete prompt for this node, or false if no prompt is necessary.
		/// </summary>
		/// <param name="message">Receives the prompt message.</param>
		/// <returns>True if there is a prompt, false if not, the message parameter should
		/// contain the prompt message.</returns>
		public virtual bool GetDeletePrompt(out string message)
		{
			message = string.Empty;
			return false;
		}
		/// <summary>
		/// Deletes this node from disk.
		/// </summary>
		/// <remarks>
		/// Calls OnDelete, then calls Remove to get rid of the node at the
		/// document node level.
		/// </remarks>
		public void Delete()
		{
			OnDelete();
			Remove();
		}
		/// <summary>
		/// Called to remove the node from disk.
		/// </summary>
		public virtual void OnDelete()
		{
		}
		/// <summary>Check for a valid Move target.</summary>
		/// <returns>True if the node can be moved from the current
		/// location to the given parent.</returns>
		public virtual bool CanMoveTo(DocNode parent)
		{
			return false;
		}
		/// <summary>Check for a valid Copy target.</summary>
		/// <returns>True if the node can be copied from the current
		/// location to the given parent.</returns>
		public virtual bool CanCopyTo(DocNode parent)
		{
			return false;
		}
		/// <summary>
		/// Gets an overwrite prompt when moving or copying a node.
		/// </summary>
		public virtual bool GetOverwritePrompt(DocNode parent, out string prompt)
		{
			prompt = string.Empty;
			return false;
		}
		/// <summary>
		/// Moves this node from its current location to the given parent node.
		/// </summary>
		/// <param name="parent"></param>
		public virtual void MoveTo(DocNode parent)
		{
		}
		/// <summary>
		/// Copies the node to the given parent node.
		/// </summary>
		/// <param name="parent"></param>
		public virtual void CopyTo(DocNode parent)
		{
		}

		// ****************************************
		// Debugging code below
		// ****************************************
		[Conditional("DEBUG")]
		public void Dump(bool deep)
		{
			System.Diagnostics.Trace.WriteLine(GetDescription());

			#if DEBUG
			DebugDump(deep);
			#endif
		}

		[Conditional("DEBUG")]
		private void DebugDump(bool deep)
		{
			if (deep)
			{
				foreach (Object obj in GetChildren(false))
				{
					DocNode node = (DocNode)obj;

					System.Diagnostics.Trace.WriteLine(node.GetDescription());
					node.DebugDump(deep);
				}
			}
		}

		private string GetDescription()
		{
			StringBuilder sb = new StringBuilder(m_name);
			if (sb.Length > 0)
			{
				sb.Append(' ');
			}
			sb.Append('[');
			sb.Append(GetType().Name);
			sb.Append(']');

			return sb.ToString();
		}

		// **************************************
		#region | Private class EnumerateNothing |
		// **************************************
		class EnumerateNothing : IEnumerable, IEnumerator
		{
			public IEnumerator GetEnumerator()
			{
				return this;
			}
			public void Reset()
			{
			}
			public Object Current
			{
				get
				{
					return null;
				}
			}
			public bool MoveNext()
			{
				return false;
			}
		}
		#endregion

		// *****************************************
		#region | Class EnumerableDescendants |
		// *****************************************
		/// <summary>
		/// Provides a piece of the desccendant enumeration for a child. Note that
		/// the entire descendant enumeration can be constructed by chaining together
		/// the enumerations for each child of a node.
		/// </summary>
		/// <remarks>
		/// This class implements a class of enumerations that enumerates a
		/// collection of descendants in a depth-first fashion. This class's
		/// enumeration only handles one chidlren collection. It is combined in
		/// a chained fashion with other enumerations to create a complete enumeration.
		/// The 'child' is identified as the base node for this enumeration.
		/// </remarks>
		private class EnumerableDescendants : IEnumerable
		{
			private DocNode	m_baseNode;

			/// <summary>
			/// Initializes a new instance of the <see cref="EnumerableDescendants"/> class.
			/// </summary>
			/// <param name="baseNode">The base node.</param>
			public EnumerableDescendants(DocNode baseNode)
			{
				m_baseNode = baseNode;
			}

			public IEnumerator GetEnumerator()
			{
				return new EnumeratorDescendants(m_baseNode.Children.GetEnumerator());
			}
		}
		#endregion

		// *****************************************
		#region | Private class EnumeratorDescendants |
		// *****************************************
		/// <summary>
		/// Provides a piece of the desccendant enumeration for a child. Note that
		/// the entire descendant enumeration can be constructed by chaining together
		/// the enumerations for each child of a node.
		/// </summary>
		/// <remarks>
		/// This class implements a class of enumerations that enumerates a
		/// collection of descendants in a depth-first fashion. This class's
		/// enumeration only handles one chidlren collection. It is combined in
		/// a chained fashion with other enumerations to create a complete enumeration.
		/// The 'child' is identified as the collection of children for the
		/// <see cref="DocNode.EnumerableDescendants.m_baseNode"/> node passed to the constructor.
		/// </remarks>
		private class EnumeratorDescendants : IEnumerator
		{
			private enum State
			{
				NextChild,
				Descend,
				NextDescendant
			}
			/// <summary>The <see cref="IEnumerator"/> for the base collection of child
			/// nodes.</summary>
			private IEnumerator	m_enumChildren;
			/// <summary>The 
			/// <see cref="IEnumerator"/> for the base collection
			/// of descendant nodes of a child base node.</summary>
			private IEnumerator	m_enumDeep;
			/// <summary>The current node in the current depth-first
			/// traversal of a node's descendant nodes.</summary>
			private DocNode		m_current;
			/// <summary>State machine state. Enumerations are one step behind,
			/// since the current node is the last received by the <see cref="IEnumerator.MoveNext"/>
			/// method, so the state machine must figure out when to MoveNext.</summary>
			private State		m_state;
			/// <summary>
			/// Constructs an enumerator for giving descendants for a data node.
			/// </summary>
			/// <param name="enumChildren">The list of children of the parent data node.</param>
			public EnumeratorDescendants(IEnumerator enumChildren)
			{
				m_enumChildren = enumChildren;
				m_state = State.NextChild;
			}

			// **********************************
			#region | IEnumerator Implementation |
			// **********************************

			/// <summary>
			/// Resets the enumeration. 
			/// </summary>
			public void Reset()
			{
				m_enumChildren.Reset();
				m_enumDeep = null;
				m_current = null;
				m_state = State.NextChild;
			}
			/// <summary>
			/// Gets the last node returned.
			/// </summary>
			public Object Current
			{
				get
				{
					return m_current;
				}
			}
			/// <summary>
			/// Get the next node in the descendants enumeration, returning false
			/// when no more nodes are present.
			/// </summary>
			/// <returns></returns>
			public bool MoveNext()
			{
				// If the state machine state is n Descend, then make sure to
				// change to Next descendant!
				if (m_state == State.Descend)
				{
					m_enumDeep = m_current.GetDescendantsEnumerable().GetEnumerator();
					m_state = State.NextDescendant;
				}

				// Process the m_enumDeep if it is in the Next descendant state.
				if (m_state == State.NextDescendant)
				{
					if (m_enumDeep.MoveNext())
					{
						m_current = (DocNode)m_enumDeep.Current;
						return true;
					}
					m_state = State.NextChild;
				}

				// Nothing in the m_enumDeep enumeration was available, so process
				// the next child node.
				if (!m_enumChildren.MoveNext())
				{
					return false;
				}

				m_current = (DocNode)m_enumChildren.Current;
				m_state = State.Descend;
				return true;
			}
			#endregion
		}
		#endregion
	}
}
