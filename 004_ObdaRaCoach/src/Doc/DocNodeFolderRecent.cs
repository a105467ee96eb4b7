/*
 * Lists recently used documents from a cached list that is rebuilt when it is empty or when the
 * pre-filter changes. If the all-documents folder is already filled, the recent filter is applied
 * to its children. Otherwise, matching rows are read from the data source and filed into the
 * contents folder, and the nodes it returns are collected. A filter that cannot run after the
 * recent filter becomes a pre-filter applied while building the cache; any other filter is applied
 * to the cached list on each call.
 */
using System;
using System.Collections;

using ObdaRa.Coach.Properties;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Recent folder.
	/// </summary>
	[Serializable]
	public class DocNodeFolderRecent : DocNodeFolder
	{
		/// <summary>Our cache of recent nodes.</summary>
		private ArrayList	m_recent;
		/// <summary>Cached filter used for filtering node in and out of the cache.</summary>
		private DocFilter	m_lastPreFilter;

		/// <summary>
		/// Clearing both fields forces the next child enumeration to rebuild the cache.
		/// </summary>
		public void Reset()
		{
			m_recent = null;
			m_lastPreFilter = null;
		}
		protected override IEnumerable OnGetChildren(DocFilter filter)
		{
			DocFilter	preFilter = null;
			if (!filter.CanFilterAfterRecent())
			{
				preFilter = filter;
			}

			// Filters are compared by reference, so a new filter object with the same settings
			// still forces a rebuild.
			if (m_recent == null || preFilter != m_lastPreFilter)
			{
				m_recent = new ArrayList();
				m_lastPreFilter = preFilter;

				DocFilter	filterRecent = new DocFilterRecent();

				DocNodeFolderAll	nodeFolderAll = this.GetFolderAll();

				if (nodeFolderAll.Filled)
				{
					// Copy the filtered child nodes into our recent cache.
					IEnumerable			children;
					if (preFilter != null)
					{
						children = nodeFolderAll.GetChildren(preFilter);
					}
					else
					{
						children = nodeFolderAll.GetChildren(DocFilter.FilterAll);
					}
					foreach (DocNode child in filterRecent.FilterDocNodes(children))
					{
						m_recent.Add(child);
					}
				}
				else
				{
					// Fetch the recent docs from the DB and put them in the recent folder
					IDocDS docDS = this.GetDS();
					
					if (docDS != null)
					{
						DocNodeFolderContents	folderContents = this.GetFolderContents();

						DocFilter	filter2 = filterRecent;
						if (preFilter != null)
						{
							filter2 = new DocFilterCombine(preFilter, filterRecent);
						}

						System.Data.DataSet	dsDocs = docDS.ReadDocs(filter2);
						folderContents.FileDocuments(dsDocs, m_recent);
					}
				}
			}
			if (preFilter != null)
			{
				// A pre-filter has already been applied while the cache was built, so the cached
				// list is returned as it stands.
				return m_recent;
			}
			else
			{
				return filter.FilterDocNodes(m_recent);
			}
		}
	}
}
