/*
 * Keeps the tick state used when choosing documents, files and symbols to transfer. A document's
 * own state lives in m_checkedDocuments, keyed by DocNode. A document with no entry counts as
 * ticked. File and symbol state is passed on to the DocTransferDataCheckable that
 * CreateTransferData supplies. Ticking a file or symbol also ticks its document. Unticking a
 * document also unticks its references, so a ticked file is not left under an unticked document.
 */
using System.Collections;
using System.Windows.Forms;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc
{
	public class DocTransferCheckable : DocTransfer
	{
		protected Hashtable m_checkedDocuments = new Hashtable();

		//== Construction/Destruction =====================================
		public DocTransferCheckable()
			: base()
		{
		}

		//== Properties ===================================================
		private DocTransferDataCheckable m_transferDataCheckable
		{
			// The as cast gives null if m_transferData is any other type, so the file and symbol
			// calls below rely on CreateTransferData having built the checkable kind.
			get
			{
				return m_transferData as DocTransferDataCheckable;
			}
		}

		//== Public methods ===============================================
		public void SetCheckStateForAll(bool isChecked)
		{
			// Document and references are set one after the other; ticking a document alone never
			// re-ticks its files, so both calls are needed to tick everything.
			foreach (DocNode doc in Documents)
			{
				SetCheckStateForDoc(doc, isChecked);
				SetCheckStateForFilesOfDoc(doc, isChecked);
			}
		}
		public void SetCheckStateForFile(DocNode doc, string fileName, bool isChecked)
		{
			m_transferDataCheckable.SetCheckStateForFile(doc, fileName, isChecked);
			// Only ticking cascades upward; unticking a file leaves its document ticked even when
			// no file of it remains ticked.
			if (isChecked == true)
			{
				SetCheckStateForDoc(doc, isChecked);
			}
		}
		public void SetCheckStateForSymbols(DocNode doc, object key, bool isChecked)
		{
			m_transferDataCheckable.SetCheckStateForSymbols(doc, key, isChecked);
			if (isChecked == true)
			{
				SetCheckStateForDoc(doc, isChecked);
			}
		}
		public void SetCheckStateForDocs(IEnumerable docs, bool isChecked)
		{
			foreach (DocNode doc in docs)
			{
				SetCheckStateForDoc(doc, isChecked);
			}
		}
		public void SetCheckStateForFilesOfDocs(IEnumerable docs, bool isChecked)
		{
			foreach (DocNode doc in docs)
			{
				SetCheckStateForFilesOfDoc(doc, isChecked);
			}
		}
		public void SetCheckStateForDoc(DocNode doc, bool isChecked)
		{
			// Setting the entry, even to true, replaces the implicit ticked default for this
			// document.
			m_checkedDocuments[doc] = isChecked;
			if (isChecked == false)
			{
				// Unticking cascades down to the references; ticking does not restore earlier file
				// ticks.
				SetCheckStateForFilesOfDoc(doc, isChecked);
			}
		}
		public void SetCheckStateForFilesOfDoc(DocNode doc, bool isChecked)
		{
			m_transferDataCheckable.SetCheckStateForReferences(doc, isChecked);
		}

		public int CountCheckedDocuments()
		{
			int count = 0;
			foreach (DocNode doc in Documents)
			{
				// Documents never touched count as ticked, so a fresh transfer with three
				// documents returns 3.
				if (GetCheckStateForDoc(doc) == true)
				{
					count++;
				}
			}
			return count;
		}

		public bool GetCheckStateForFile(DocNode doc, string fileName)
		{
			return m_transferDataCheckable.GetCheckStateForFileName(doc, fileName);
		}
		public bool GetCheckStateForSymbols(DocNode doc, object key)
		{
			return m_transferDataCheckable.GetCheckStateForSymbols(doc, key);
		}
		public bool GetCheckStateForDoc(DocNode doc)
		{
			// Missing entries default to ticked, matching what CountCheckedDocuments reports.
			bool check = true;

			if (m_checkedDocuments.ContainsKey(doc) == true)
			{
				check = (bool)m_checkedDocuments[doc];
			}

			return check;
		}

		//== Protected methods ============================================
		public bool GetCheckStateForFile(string fileName)
		{
			// True as soon as one ticked document has this file ticked; false when there are no
			// documents or none qualifies.
			foreach (DocNode doc in Documents)
			{
				if (GetCheckStateForDoc(doc) && GetCheckStateForFile(doc, fileName))
				{
					return true;
				}
			}
			return false;
		}
		protected override DocTransferData CreateTransferData()
		{
			return new DocTransferDataCheckable();
		}
		public override void RemoveDocument(DocNode doc)
		{
			base.RemoveDocument(doc);

			// Drops the tick entry so the table holds no state for a document that is no longer
			// part of the transfer.
			if (m_checkedDocuments.ContainsKey(doc) == true)
			{
				m_checkedDocuments.Remove(doc);
			}
		}
	}
}
