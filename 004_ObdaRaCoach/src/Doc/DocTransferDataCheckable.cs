/*
 * Transfer data that also keeps, per document, which of its referenced files and symbols are
 * ticked for the transfer. File names are matched without regard to case, as the StringDictionary
 * that records them lowercases its keys. A reference with no entry of its own takes the state last
 * set for all references of its document, and is ticked when there is none.
 */
using System;
using System.Collections;

namespace ObdaRa.Coach.Doc
{
	public class DocTransferDataCheckable : DocTransferData
	{
		/// <summary>
		/// Per document a Hashtable from file name (case-insensitive) to its tick state.
		/// </summary>
		private Hashtable m_checkedFiles = new Hashtable();
		/// <summary>
		/// Per document a Hashtable from symbol key to its tick state.
		/// </summary>
		private Hashtable m_checkedSymbols = new Hashtable();
		/// <summary>
		/// Per document the state set for all its references at once.
		/// </summary>
		private Hashtable m_checkedReferences = new Hashtable();

		public DocTransferDataCheckable()
			: base()
		{
		}

		public void SetCheckStateForFile(DocNode doc, string fileName, bool isChecked)
		{
			GetDocStates(m_checkedFiles, doc, true)[fileName] = isChecked;
		}

		public void SetCheckStateForSymbols(DocNode doc, object key, bool isChecked)
		{
			GetDocStates(m_checkedSymbols, doc, true)[key] = isChecked;
		}

		/// <summary>
		/// Sets every file and symbol of the document to the same state; states set one by one
		/// before are dropped.
		/// </summary>
		public void SetCheckStateForReferences(DocNode doc, bool isChecked)
		{
			m_checkedFiles.Remove(doc);
			m_checkedSymbols.Remove(doc);
			m_checkedReferences[doc] = isChecked;
		}

		public bool GetCheckStateForFileName(DocNode doc, string fileName)
		{
			return GetCheckState(m_checkedFiles, doc, fileName);
		}

		public bool GetCheckStateForSymbols(DocNode doc, object key)
		{
			return GetCheckState(m_checkedSymbols, doc, key);
		}

		/// <summary>
		/// Drops the tick states of the document together with its per-document records.
		/// </summary>
		public override void Remove(DocNode doc)
		{
			base.Remove(doc);
			m_checkedFiles.Remove(doc);
			m_checkedSymbols.Remove(doc);
			m_checkedReferences.Remove(doc);
		}

		private bool GetCheckState(Hashtable states, DocNode doc, object key)
		{
			Hashtable docStates = GetDocStates(states, doc, false);
			if (docStates != null && docStates.ContainsKey(key))
			{
				return (bool)docStates[key];
			}
			if (m_checkedReferences.ContainsKey(doc))
			{
				return (bool)m_checkedReferences[doc];
			}
			return true;
		}

		private Hashtable GetDocStates(Hashtable states, DocNode doc, bool create)
		{
			Hashtable docStates = states[doc] as Hashtable;
			if (docStates == null && create)
			{
				// File names compare without case; symbol keys compare by their own Equals.
				docStates = (states == m_checkedFiles) ? new Hashtable(StringComparer.InvariantCultureIgnoreCase) : new Hashtable();
				states[doc] = docStates;
			}
			return docStates;
		}
	}
}
