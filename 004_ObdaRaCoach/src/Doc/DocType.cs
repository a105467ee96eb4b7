/*
 * Values of the type_doc column of a stored document. A missing value counts as Coach.
 */
namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Type of a stored document (document.type_doc).
	/// </summary>
	public enum DocType
	{
		/// <summary>An exercise.</summary>
		Coach = 0,
		/// <summary>An exercise template.</summary>
		Template = 1
	}
}
