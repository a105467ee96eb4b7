/*
 * The kinds of node a document tree holds. Folder nodes take their type from their class through
 * the table in DocNode; a document node reports one of the Doc values. The names are also written
 * into MRU ids ("FolderAll#42"), so a name must not change.
 */
namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Types of the nodes in a document tree.
	/// </summary>
	public enum DocNodeType
	{
		/// <summary>No type; also the default value.</summary>
		Invalid = 0,
		/// <summary>Any type; a name check with this type looks at all children.</summary>
		Unknown,
		Root,
		FolderContents,
		FolderRecent,
		FolderAll,
		FolderFavorites,
		FolderExternal,
		FolderSearch,
		FolderActionSearch,
		FolderRecycle,
		FolderUser,
		FolderExtDS,
		/// <summary>Any document; a filter with this type lets every document pass.</summary>
		Doc,
		DocExercise,
		DocExerciseTemplate,
		/// <summary>A document kept by a file-source plugin.</summary>
		DocExtern
	}
}
