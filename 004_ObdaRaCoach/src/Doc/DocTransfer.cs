/*
 * Gathers transferable documents and drives a DocTransferData object that records the files,
 * symbols and categories they use, in order to write them into an export file or read them back
 * from one. Every added document is passed through TranslateDocEnv while DocContext points at it,
 * so the recorded items are tied to that document. The TransferFiles and TransferSymbols getters
 * and Import rebuild this from the whole list. Export and Import each set the external file,
 * prepare names, move data and documents, and then close the transfer data. PrepareImport followed
 * by ImportDoc splits an import into two calls.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using ObdaRa.Coach;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc
{
	public class DocTransfer : IDisposable
	{
		/// <summary>
		/// Holds IDocTransferable entries in the order they were added; GetDocument always uses
		/// entry 0.
		/// </summary>
		protected ArrayList m_documents;
		protected DocTransferData m_transferData;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocTransfer"/> class.
        /// </summary>
		public DocTransfer()
		{
			m_documents = new ArrayList();
			// A virtual call from the constructor: a derived override runs before the derived
			// constructor body, so it must not rely on the derived class's own fields.
			m_transferData = CreateTransferData();
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="DocTransfer"/> class.
        /// </summary>
        /// <param name="doc">The doc.</param>
		public DocTransfer(IDocTransferable doc)
		{
			m_documents = new ArrayList();
			m_transferData = CreateTransferData();
			AddDoc(doc);
		}

		// ADD DOCS

        /// <summary>
        /// Adds the doc.
        /// </summary>
        /// <param name="doc">The doc.</param>
		public void AddDoc(IDocTransferable doc)
		{
			m_documents.Add(doc);
			// Each document is scanned as soon as it is added, so the transfer data grows with the
			// list.
			InitTransferData(doc);
		}

        /// <summary>
        /// Adds the documents.
        /// </summary>
        /// <param name="docs">The docs.</param>
		public void AddDocuments(IEnumerable docs)
		{
			foreach (object obj in docs)
			{
				// Items that are not Document objects are skipped, as are Documents whose
				// DocTransferable is null.
				if (obj is Document)
				{
					IDocTransferable doc = ((Document)obj).DocTransferable;
					if (doc != null) AddDoc(doc);
				} // if
			} // for each
		} // AddDocuments

        /// <summary>
        /// Adds the doc nodes.
        /// </summary>
        /// <param name="docs">The docs.</param>
		public void AddDocNodes(IEnumerable docs)
		{
			foreach (object obj in docs)
			{
				DocNode doc = null;
				if (obj is DocNode)
				{
					doc = obj as DocNode;
					AddDoc(doc);
				} // if
			} // for each
		} // AddDocNodes

        /// <summary>
        /// Checks if the specified document is contained.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <returns>True if the document is contained, otherwise False.</returns>
		public bool Contains(IDocTransferable doc)
		{
			return m_documents.Contains(doc);
		}

        /// <summary>
        /// Gets the documents.
        /// </summary>
        /// <value>The documents.</value>
		public ArrayList Documents
		{
			get {return m_documents;}
		}

        /// <summary>
        /// Gets the document.
        /// </summary>
		public DocNode GetDocument()
		{
			// the first document is what we always use
			return(DocNode)m_documents[0];
		}

        /// <summary>
        /// Clears documents and transfer data.
        /// </summary>
		public void Clear()
		{
			// When the list is already empty, the existing transfer data is kept; otherwise a
			// fresh instance replaces it.
			if (m_documents.Count > 0)
			{
				m_documents.Clear();
				m_transferData = CreateTransferData();
			}
		} // Clear

        /// <summary>
        /// Closes the DocTransfer and disposes the open sources
        /// </summary>
		public void Dispose()
		{
			// After Dispose the counting members, HasExternalFiles, ExportSubDirName and
			// RemoveDocument return 0, false, an empty string or nothing.
			if (m_transferData != null)
			{
				m_transferData.Close();
				m_transferData = null;
			}
		} // Dispose

        /// <summary>
        /// Gets all the transfer files.
        /// </summary>
        /// <value>The transfer files.</value>
		public IEnumerable TransferFiles
		{
			get 
			{
				// The data is rebuilt from the whole list on every read, so removals and lists set
				// through SetDocuments are reflected.
				InitTransferData(); // we initialize when needed
				return m_transferData.TransferFiles;
			}
		} // TransferFiles

        /// <summary>
        /// Gets or sets the transfer file hash.
        /// </summary>
        /// <value>The transfer file hash.</value>
		public StringDictionary TransferFileHash
		{
			get 
			{
				// Unlike TransferFiles, this does not rescan; it returns what the last scan or the
				// setter left.
				return m_transferData.TransferFileHash;
			}
			set
			{
				m_transferData.TransferFileHash = value;
			}
		} // TransferFileHash

        /// <summary>
        /// Gets the transfer files of the doc.
        /// </summary>
        /// <param name="doc">The doc.</param>
		public IEnumerable GetTransferFiles(IDocTransferable doc)
		{
			return m_transferData.GetTransferFiles(doc);
		}

        /// <summary>
        /// Gets the symbols of the transfer data.
        /// </summary>
        /// <param name="doc">The doc.</param>
		public IEnumerable GetSymbols(DocNode doc)
		{
			return m_transferData.GetTransferSymbols(doc);
		}

        /// <summary>
        /// Gets the transfer symbols.
        /// </summary>
        /// <value>The transfer symbols.</value>
		public IEnumerable TransferSymbols
		{
			get 
			{
				InitTransferData(); // we initialize when needed
				return m_transferData.TransferSymbols;
			}
		} // TransferSymbols

        /// <summary>
        /// Initializes the transfer data.
        /// </summary>
		private void InitTransferData()
		{
			// Clearing first prevents items from documents that are no longer in the list from
			// lingering.
			m_transferData.Clear();
			foreach(IDocTransferable doc in m_documents)
			{
				InitTransferData(doc);
			}
		} // InitTransferData

        /// <summary>
        /// Initializes the transfer data.
        /// </summary>
        /// <param name="document">The document.</param>
		private void InitTransferData(IDocTransferable document)
		{
			// DocContext is set only while this document is scanned, so whatever TranslateDocEnv
			// records is attributed to it, and it is reset to null afterwards.
			m_transferData.DocContext = document;
			document.TranslateDocEnv(m_transferData);
			m_transferData.DocContext = null;
		} // InitTransferData

        /// <summary>
        /// Creates the transfer data.
        /// </summary>
		protected virtual DocTransferData CreateTransferData()
		{
			// Override to supply a derived transfer data type; it is used at construction and by
			// Clear.
			return new DocTransferData();
		}

        /// <summary>
        /// Gets the not contained docs.
        /// </summary>
        /// <param name="docs">The docs.</param>
        /// <returns>The not contained docs.</returns>
		public IEnumerable GetNotContainedDocs(IEnumerable docs)
		{
			ArrayList result = new ArrayList();
			// Each element is cast to IDocTransferable, so any other type throws
			// InvalidCastException.
			foreach(IDocTransferable doc in docs)
			{
				if (!this.Contains(doc)) result.Add(doc);
			}
			return result;
		}

        /// <summary>
        /// Checks if the DocTransfer contains any documents
        /// </summary>
        /// <value><c>true</c> if has documents; otherwise, <c>false</c>.</value>
		public virtual bool HasDocuments
		{
			get {return Documents != null && Documents.Count > 0;}
		}

        /// <summary>
        /// Sets the documents.
        /// </summary>
        /// <param name="list">The list.</param>
		public void SetDocuments(ICollection list)
		{
			// Replaces the list without rescanning; the transfer data catches up on the next
			// TransferFiles or TransferSymbols read, or Import.
			m_documents.Clear();
			if (list != null) m_documents.AddRange(list);
		}

        /// <summary>
        /// Sets the transfer files.
        /// </summary>
        /// <param name="list">The list.</param>
		public void SetTransferFiles(StringDictionary list)
		{
			this.TransferFileHash = list;
		}

        /// <summary>
        /// Counts the transfer files of the doc.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <returns>The number of transfer files</returns>
		public int CountTransferFiles(IDocTransferable doc)
		{
			if (m_transferData == null) return 0;
			return m_transferData.CountTransferFiles(doc);
		} // CountTransferFiles

        /// <summary>
        /// Counts the symbol files of the doc.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <returns>The number of symbol files</returns>
		public int CountSymbolFiles(IDocTransferable doc)
		{
			if (m_transferData == null) return 0;
			return m_transferData.CountSymbolFiles(doc);
		} // CountSymbolFiles

        /// <summary>
        /// Checks if the data have external files.
        /// </summary>
        /// <returns>True if it has external files, otherwise False</returns>
		public bool HasExternalFiles()
		{
			if (m_transferData == null) return false;
			return m_transferData.HasExternalFiles();
		}

        /// <summary>
        /// Gets the name of the export sub dir.
        /// </summary>
        /// <value>The name of the export sub dir.</value>
		public string ExportSubDirName
		{
			get
			{
				if (m_transferData == null) return string.Empty;
				return m_transferData.ExternalSubDirName;
			}
		} // ExportSubDirName

        /// <summary>
        /// Removes the document.
        /// </summary>
        /// <param name="doc">The doc.</param>
		public virtual void RemoveDocument(DocNode doc)
		{
			// Removes the document both from the list and from what the transfer data recorded for
			// it.
			if (m_transferData == null) return;
			m_documents.Remove(doc);
			m_transferData.Remove(doc);
		} // RemoveDocument

        /// <summary>
        /// Removes the documents.
        /// </summary>
        /// <param name="docs">The docs.</param>
		public void RemoveDocument(IEnumerable docs)
		{
			// Each element is cast to DocNode.
			foreach (DocNode doc in docs)
			{
				RemoveDocument(doc);
			}
		} // RemoveDocument

        /// <summary>
        /// Import the source file to the target folder
        /// </summary>
        /// <param name="srcFile">The source file name</param>
        /// <param name="targetFolder">The target folder</param>
        /// <returns>True if importing successes, otherwise False</returns>
		public bool Import(string srcFile, DocNode targetFolder)
		{
			try
			{
				// Rescans every document, then reads the external file. Files, symbols and
				// categories are imported before any document is transferred into the tree's data
				// store through DocEnvImport. When ImportFiles fails, the method returns false
				// before touching any document.
				InitTransferData();
				m_transferData.SetExternalFile(srcFile);
				m_transferData.PrepareImportFileNames();
				m_transferData.PrepareImportSymbols();
				if (!m_transferData.ImportFiles()) return false;
				m_transferData.ImportSymbols();
				m_transferData.ImportCategories();
				IDocDS ds = DocTree.Tree.GetDS();
				IDocEnv env = new DocEnvImport(m_transferData);
				foreach (IDocTransferable doc in m_documents)
				{
					doc.Transfer(ds, env, targetFolder);
				} // foreach
			} 
			finally
			{
				// Runs on success, on a false return and on an exception, and the exception still
				// propagates.
				m_transferData.Close();
			}
			return true;
		} // Import

        /// <summary>
        /// Prepares the import data for the external file.
        /// </summary>
        /// <param name="srcFile">The external source file</param>
		public void PrepareImport(string srcFile)
		{
			try
			{
				// Unlike Import, no rescan happens here; the documents are translated through
				// DocEnvPrepareImport instead.
				m_transferData.SetExternalFile(srcFile);
				m_transferData.PrepareImportFileNames();
				m_transferData.PrepareImportSymbols();
				IDocEnv env =new DocEnvPrepareImport(m_transferData);
				foreach (IDocTransferable doc in m_documents)
				{
					doc.TranslateDocEnv(env);
				} // foreach
			} 
			catch
			{
				// Closed only on failure; on success the data stays open for a following ImportDoc
				// call.
				m_transferData.Close();
				throw;
			}
		} // PrepareImport

        /// <summary>
        /// Imports document.
        /// </summary>
        /// <param name="doc">The doc.</param>
		public bool ImportDoc(IDocTransferable doc)
		{
			// Relies on the external file and names prepared by PrepareImport, and translates only
			// the document passed in, not the whole list.
			if (!m_transferData.ImportFiles()) return false;
			m_transferData.ImportSymbols();
			m_transferData.ImportCategories();
			IDocEnv env = new DocEnvImport(m_transferData);
			doc.TranslateDocEnv(env);
			// we don't allow multiple imports...
			m_transferData.Close();

			return true;
		} // ImportDoc

        /// <summary>
        /// Exports the current document to the target file name
        /// </summary>
        /// <param name="targetFile">The target export file name</param>
        /// <returns>True if exporting successes, otherwise False</returns>
		public bool Export(string targetFile)
		{
			try
			{
				// Categories are written into the XML data store before the documents, and the
				// main data is written only after every document is in it, followed by the symbols
				// and files.
				m_transferData.SetExternalFile(targetFile);
				m_transferData.PrepareExportFileNames();
				m_transferData.PrepareExportSymbols();
				DocDSXml xmlDS = new DocDSXml();
				IDocEnv env = new DocEnvExport(m_transferData);
				m_transferData.ExportCategories(xmlDS);
				foreach (IDocTransferable doc in m_documents)
				{
					// Export has no target folder, so null is passed.
					doc.Transfer(xmlDS, env, null);
				} // for
				m_transferData.ExportMainData(xmlDS.SaveDocument);
				m_transferData.ExportSymbols();
				m_transferData.ExportFiles();
			} 
			finally
			{
				// The transfer data is always closed, so true means only that no exception
				// occurred.
				m_transferData.Close();
			}
			return true;
		} // Export
	} //DocTransfer
} // namespace ObdaRa.Coach.Doc
