/*
 * An action folder with no members of its own, used as the search folder's first child.
 */
using System;

namespace ObdaRa.Coach.Doc
{
	[Serializable]
	public class DocNodeFolderActionSearch : DocNodeFolderAction
	{
	}
}
