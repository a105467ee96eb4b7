/*
 * Roots a tree branch in an external document source and takes its name from that source. OnInit
 * adds the folders the source reports and the documents it returns for a folder filter with no
 * folder. Reload empties the node, lets a DocDSPlugin source reload, and builds the node again.
 */
using System;
using System.Xml;
using System.Data;

namespace ObdaRa.Coach.Doc
{
	[Serializable]
	public class DocNodeFolderExtDS : DocNodeParentFolder
	{
		private IDocDS m_ds;

		public DocNodeFolderExtDS(IDocDS ds)
		{
			m_ds = ds;
			SetName(ds.DSName);
		}

		protected override bool OnInit()
		{
			if (!base.OnInit())
				return false;

			if (m_ds == null)
				return false;

			// Splice in the child folders.
			XmlNode nodeChildFolders = m_ds.ReadFolders();
			AppendChildFolders(nodeChildFolders);

			// Splice in the child documents.
			DocFilter filter = new DocFilterFolder(null);
			DataSet dsChildDocs = m_ds.ReadDocs(filter);
			AppendChildDocuments(dsChildDocs);

			return true;
		}

		public void Reload()
		{
			// Clearing the flag and the children first keeps Init from adding the rebuilt folders
			// and documents on top of the old ones.
			SetInitialized(false);
			if (m_children != null)
				m_children.Clear();

			if (m_ds != null && m_ds is DocDSPlugin)
			{
				DocDSPlugin docDSPlugin = (DocDSPlugin)m_ds;
				docDSPlugin.Reload();
			}

			Init();
		}

		public override IDocDS GetDS()
		{
			return m_ds;
		}

		public override bool IsExtern
		{
			get
			{
				return true;
			}
		}
	}
}
