/*
 * Shows the results of a search profile as a folder whose first child is a search action folder.
 * Setting SearchProfile drops any cached result. The next OnGetChildren runs InitSearch to fill
 * the cache, and EnumerateSearchChildren then yields the action folder followed by the cached
 * documents. The action folder is created in OnInit, so before initialization the results are
 * listed without it.
 */
using System;
using System.Collections;

namespace ObdaRa.Coach.Doc
{
	[Serializable]
	public class DocNodeFolderSearch : DocNodeFolder
	{
		private DocFilterSearch searchFilter;
		private DocNodeFolderActionSearch actionSearchFolder;
		private IEnumerable searchResult;

		#region DocNodeFolder Overrides

		protected override bool OnInit()
		{
			if (!base.OnInit())
				return false;

			actionSearchFolder = new DocNodeFolderActionSearch();
			SetChild(actionSearchFolder);

			return true;
		}
		
		#endregion

		public override DocFilterSearch SearchProfile
		{
			set
			{
				searchFilter = value;
				// Clearing the cache makes the next OnGetChildren run the search again with the
				// new profile.
				searchResult = null;
			}

			get
			{
				return searchFilter;
			}
		}

		private void InitSearch()
		{
			// With no profile there is nothing to search, and a non-null result is the cache from
			// an earlier call.
			if (searchFilter == null || searchResult != null)
				return;
			
			if (searchFilter.IsEmpty)
			{
				// Search with no critera available.  Return all available
				// documents.
				DocNodeFolderAll folderAll = GetFolderAll();
				if (folderAll != null)
				{
					// The all-documents folder's children serve as the result of an unfiltered
					// search; without that folder the data source is queried instead.
					searchResult = folderAll.Children;
					return;
				}
			}

			ArrayList arrRes = new ArrayList();
			IDocDS docDS = GetDS();
			if (docDS != null)
			{
				DocNodeFolderContents folderContents = GetFolderContents();
				System.Data.DataSet dsChildDocs = docDS.ReadDocs(searchFilter);
				// FileDocuments fills arrRes with the filed documents, and that list becomes the
				// cached result.
				folderContents.FileDocuments(dsChildDocs, arrRes);
			}

			searchResult = arrRes;
		}

		public void RemoveDocFromResult(DocNode node)
		{
			// Only an ArrayList result is edited; any other cached result is left unchanged.
			if (searchResult is ArrayList)
				((ArrayList)searchResult).Remove(node);
		}

		#region DocNode Overrides

		protected override IEnumerable OnGetChildren(DocFilter filter)
		{
			InitSearch();

			EnumerateSearchChildren enumChildren = new EnumerateSearchChildren(actionSearchFolder, searchResult);

			return filter.FilterDocNodes(enumChildren);
		}

		#endregion

		#region Enumerator Class: EnumerateSearchChildren

		/// <summary>
		/// Yields the action folder, if there is one, and then each search result. With an action
		/// folder and 2 results, MoveNext returns true 3 times. GetEnumerator returns a fresh
		/// instance, so every foreach starts from Init.
		/// </summary>
		private class EnumerateSearchChildren : IEnumerable, IEnumerator
		{
			enum EnumState
			{
				Init,
				EnumActionSearchFolder,
				EnumResult
			}

			DocNodeFolderActionSearch actionSearchFolder;
			IEnumerable searchResult;
			IEnumerator searchResultEnum;
			EnumState state = EnumState.Init;

			public EnumerateSearchChildren(DocNodeFolderActionSearch actionSearchFolder, IEnumerable searchResult)
			{
				this.actionSearchFolder = actionSearchFolder;
				this.searchResult = searchResult;
				if (this.searchResult != null)
					this.searchResultEnum = searchResult.GetEnumerator();
			}

			public System.Collections.IEnumerator GetEnumerator()
			{
				return new EnumerateSearchChildren(actionSearchFolder, searchResult);
			}

			public void Reset()
			{
				if (searchResultEnum != null)
					searchResultEnum.Reset();
				state = EnumState.Init;
			}

			public object Current
			{
				get
				{
					if (state == EnumState.EnumResult)
						return searchResultEnum.Current;
					else if (state == EnumState.EnumActionSearchFolder)
						return actionSearchFolder;

					throw new InvalidOperationException();
				}
			}

			public bool MoveNext()
			{
				switch (state)
				{
					case EnumState.Init:
						if (actionSearchFolder != null)
						{
							state = EnumState.EnumActionSearchFolder;
							return true;
						}
						// Without an action folder, enumeration goes straight on to the results.
						goto case EnumState.EnumActionSearchFolder;

					case EnumState.EnumActionSearchFolder:
						if (searchResultEnum != null)
						{
							state = EnumState.EnumResult;
							return searchResultEnum.MoveNext();
						}
						break;

					case EnumState.EnumResult:
						return searchResultEnum.MoveNext();
				}

				return false;
			}
		}
		#endregion
	}
}
