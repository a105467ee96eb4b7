/*
 * Lists every descendant of a parent DocNode, passed through a filter, as a flat drop-down list
 * with type icons. Setting NodeParent or Filter to a different value marks the list stale, and the
 * DropDown event refills it. When SelectedDocNode is given a node that is not in the list, one
 * extra item for it is inserted at the top and removed on the next assignment or refill, so at
 * most one such item exists. PrepareDeleteNode recursively clears the selection when the selected
 * node is inside a subtree being deleted.
 */
using System;
using System.Windows.Forms;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Summary description for DocNodeCombo.
	/// </summary>
	public class DocNodeCombo : ObdaRa.Coach.Controls.ComboBoxEx
	{
		private DocNode				m_nodeParent;
		private DocFilter				m_filter;
		private bool					m_mustFill = true;
		private System.Windows.Forms.ImageList m_ilDocNode;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The single item inserted for a selected node that is outside the list, or null.
		/// </summary>
		private DocNodeComboItem m_additionalItem;

		public DocNodeCombo()
		{
			m_filter = DocFilter.FilterAll;

			InitializeComponent();
			InitializeControl();
		}
		//----------------------------------------------------------------------------
		private void InitializeComponent()
		{
			#region Windows Form Designer generated code
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocNodeCombo));
			this.m_ilDocNode = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// m_ilDocNode
			// 
			this.m_ilDocNode.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ilDocNode.ImageStream")));
			this.m_ilDocNode.TransparentColor = System.Drawing.Color.Transparent;
			this.m_ilDocNode.Images.SetKeyName(0, "");
			this.m_ilDocNode.Images.SetKeyName(1, "");
			this.m_ilDocNode.Images.SetKeyName(2, "");
			this.m_ilDocNode.Images.SetKeyName(3, "");
			this.m_ilDocNode.Images.SetKeyName(4, "");
			this.m_ilDocNode.Images.SetKeyName(5, "");
			this.m_ilDocNode.Images.SetKeyName(6, "");
			this.m_ilDocNode.Images.SetKeyName(7, "");
			this.m_ilDocNode.Images.SetKeyName(8, "App.ico");
			// 
			// DocNodeCombo
			// 
			this.DropDownStyle		= System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DropDown			+= new System.EventHandler(this.DocNodeCombo_DropDown);
			this.ResumeLayout(false);
			#endregion
		}
		//----------------------------------------------------------------------------
		private void InitializeControl()
		{
			ImageList = m_ilDocNode;
		}
		//----------------------------------------------------------------------------
		#region Properties
		//----------------------------------------------------------------------------
		public DocNode	NodeParent
		{
			set 
			{ 
				// Reference comparison; assigning the same parent again does not force a refill.
				if (m_nodeParent != value)
				{
					m_nodeParent = value; 
					m_mustFill = true; 
				}
			}
		}
		//----------------------------------------------------------------------------
		public DocFilter	Filter
		{
			set 
			{ 
				if (m_filter != value)
				{
					m_filter				= value; 
					m_mustFill			= true; 
				}
			}
		}
		//----------------------------------------------------------------------------
		#endregion
		//----------------------------------------------------------------------------
		#region Events
		//----------------------------------------------------------------------------
		private void DocNodeCombo_DropDown(object sender, System.EventArgs e)
		{
			if (m_mustFill)
				Fill();
		}
		//----------------------------------------------------------------------------
		#endregion
		//----------------------------------------------------------------------------
		#region Miscellaneous methods
		//----------------------------------------------------------------------------
		public void		Fill()
		{
			// Keeps the current selection across the refill.
			Fill(SelectedDocNode);
		}
		//----------------------------------------------------------------------------
		public void		Fill(DocNode nodeSel)
		{
			// clear previous items
			Items.Clear();
			// Items.Clear already removed the extra item, so only the reference is dropped here.
			m_additionalItem = null;

			// fill combo with descendants
			if (m_nodeParent != null)
			{
				// With no parent the list stays empty, though a selection can still show through
				// the extra item.
				foreach (DocNode node in m_nodeParent.GetDescendants(m_filter))
				{
					DocNodeComboItem item = new DocNodeComboItem(node);
					Items.Add(item);
				}
			}

			// update member
			SelectedDocNode = nodeSel;

			// update state
			m_mustFill = false;
		}
		//----------------------------------------------------------------------------
		#endregion
		//----------------------------------------------------------------------------
		#region Node management
		//----------------------------------------------------------------------------
		public DocNode	SelectedDocNode	
		{
			get 
			{
				// get association node/combo item
				DocNode				node		= null;
				// Null when nothing is selected or when the selected item is not a
				// DocNodeComboItem.
				DocNodeComboItem	item		= SelectedItem as DocNodeComboItem;
				if (item != null)
					node = item.Value as DocNode;

				return node;
			}
			set
			{
				// look for index in items collection
				int index = -1;

				// remove current additional item
				if (m_additionalItem != null)
				{
					// Removed before the search so a stale extra item is never matched and extra
					// items never pile up.
					Items.Remove(m_additionalItem);
					m_additionalItem = null;
				}

				// is there something to select?
				if (value != null)
				{		
					// find index
					for (int i = 0; i < Items.Count; ++i )
					{
						object item = Items[i];
						DocNodeComboItem docNodeItem = item as DocNodeComboItem;
						// The match is by reference to the DocNode.
						if (docNodeItem != null && docNodeItem.Value == value)
						{
							index = i;
							break;
						}
					}

					// if index==-1, ie node not found, create an additional item
					if (index == -1)
					{
						// Example: with items [A, B] and value C, C is inserted at index 0, giving
						// [C, A, B], and index 0 is selected; a later assignment of A removes C
						// first and then selects A at index 0. A null value leaves index -1, which
						// clears the selection.
						m_additionalItem = new DocNodeComboItem(value);
						Items.Insert(0, m_additionalItem);
						index = 0;
					}
				}

				// do it
				SelectedIndex = index;
			}
		}
		//----------------------------------------------------------------------------
		public void		PrepareDeleteNode(DocNode node)
		{
			// if current item, deselect 
			if (SelectedDocNode == node)
				SelectedDocNode = null;

			// recursive loop on each child
			foreach (DocNode child in node.Children)
				PrepareDeleteNode(child);
		}
		//----------------------------------------------------------------------------
		#endregion
		//----------------------------------------------------------------------------
		#region DocNodeComboItem class
		//----------------------------------------------------------------------------
		private class DocNodeComboItem : ObdaRa.Coach.Controls.ComboBoxExItem
		{
			public DocNodeComboItem(DocNode node) : base(node.Name, node)
			{
				// Types not listed leave Image and SelectedImage unset. FolderUser uses image 1
				// normally and image 0 when selected, FolderAll shares image 2 with
				// FolderContents, and Doc shares image 6 with DocExercise.
				switch (node.NodeType)
				{
					case DocNodeType.FolderUser				:	SelectedImage = 0; Image = 1; break;
					case DocNodeType.FolderContents			:	Image = 2; break;
					case DocNodeType.FolderRecent				:	Image = 3; break;
					case DocNodeType.FolderAll					:	Image = 2; break;
					case DocNodeType.FolderSearch				:	Image = 4; break;
					case DocNodeType.FolderActionSearch		:	Image = 5; break;
					case DocNodeType.DocExercise				:   
					case DocNodeType.Doc							:	Image = 6; break;
					case DocNodeType.DocExerciseTemplate	:	Image = 7; break;
					case DocNodeType.DocExtern					:	Image = 8; break;
				}	
			}	
		}
		//----------------------------------------------------------------------------
		#endregion
	}
}
