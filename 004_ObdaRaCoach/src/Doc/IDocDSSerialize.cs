/*
 * What a DataSetSerializer and the item serializers need from a document store: the rows of one
 * child table for a document, loaded on first use, and the next free item key of a document.
 */
using System.Data;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Table access of a document store for the serializers.
	/// </summary>
	public interface IDocDSSerialize
	{
		/// <summary>Loads the rows of tabnameChild that belong to the document of rowParent, if
		/// the table is still empty, and returns the table.</summary>
		DataTable FillDocItemChildTable(DataRow rowParent, string tabnameChild);
		/// <summary>The next free id_item of the document in rowDoc.</summary>
		int CalcNextDocItemKey(DataRow rowDoc);
	}
}
