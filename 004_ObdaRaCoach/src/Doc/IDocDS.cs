/*
 * A store of documents, folders and categories: the application database (DocDSDb), an exchange
 * file (DocDSXml) or a file-source plugin (DocDSPlugin). Folders and categories come out as nested
 * XML, documents as a DataSet built on the document schema. The save methods take a DataSet whose
 * first row of the named table tells by its RowState whether to insert, update or delete.
 */
using System.Collections;
using System.Data;
using System.Xml;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Data source of a document tree.
	/// </summary>
	public interface IDocDS
	{
		/// <summary>Name of the source, shown for plugin folders.</summary>
		string DSName { get; }

		/// <summary>The folder tree: a folders element with nested folder elements.</summary>
		XmlNode ReadFolders();
		/// <summary>The category tree: a categories element with nested category elements.</summary>
		XmlNode ReadCategories();
		/// <summary>The category ids of a document, or null when it has none.</summary>
		ICollection ReadDocCategories(int idDoc);
		/// <summary>The document rows (table document, and animation if any) that pass the filter.</summary>
		DataSet ReadDocs(DocFilter filter);
		/// <summary>The item tree of the document in the first row of the document table.</summary>
		IDocItem ReadDocContents(DataSet ds);

		/// <summary>True if the node with this id may be written.</summary>
		bool CanSave(int id);
		void SaveFolder(DataSet ds);
		void SaveCategory(DataSet ds);
		void SaveDoc(DataSet ds, IDocItem docItem, IDocEnv docEnv, IDocTransferable transItem, bool saveAs);
		/// <summary>Replaces the category set of a document.</summary>
		void SaveDocCategories(int idDoc, ICollection catList);
	}
}
