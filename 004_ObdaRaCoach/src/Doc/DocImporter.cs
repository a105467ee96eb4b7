/*
 * Opens the documents held in one or more import files, up to a count limit. Callers set the file
 * names first and then call OpenDocuments. It skips missing files, reads each remaining file
 * lazily through LoadDocumentsFrom, and hands each document to AppData.DocMgr.OpenExternalDoc. A
 * shared remaining count is passed by reference so the limit spans all files. If nothing was
 * opened the user is told, and exceptions are reported with a false result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Doc
{
    internal class DocImporter
    {
        // Fields

        private const int maxOpenDocCount = 20;
        /// <summary>
        /// Stays null until SetFileName or SetFileNames is called, and in that case OpenDocuments
        /// returns false.
        /// </summary>
        private IEnumerable fileNames;

        // Class construction/destruction

        public DocImporter()
        { }

        // Misc

        public void SetFileName(String fileName)
        { fileNames = new String[] { fileName }; }

        public void SetFileNames(IEnumerable fileNames)
        { this.fileNames = fileNames; }


        // Open documents

        public bool OpenDocuments()
        { return OpenDocuments(maxOpenDocCount); }

        public bool OpenDocuments(int maxCount)
        {
            if ((maxCount == 0) || (fileNames == null))
                return false;

            using (new BusyClass())
            {
                { // Verify file exists and launch OpenDocumentsFrom
                    // Remaining allowance, decremented once per opened document; e.g. maxCount 20
                    // with files holding 15 and 10 documents opens 15, leaving 5, then 5 more and
                    // stops at 0.
                    int openCount = maxCount;

                    try
                    {
                        foreach (String fileName in fileNames)
                        {
                            if (!File.Exists(fileName))
                                continue;

                            OpenDocumentsFrom(fileName, ref openCount);
                            if (openCount <= 0)
                                break;
                        }

                        // An unchanged count means no document opened, whether the files were
                        // missing, unreadable or empty.
                        if (openCount == maxCount)
                        {
                            MsgBox.ShowRes("Messages_DocImporter_NoDocFound",
                                MessageBoxIcon.Information);
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorHandler.ReportError(ex);
                        return false;
                    }
                }
            }

            return true;
        }

        private void OpenDocumentsFrom(String fileName, ref int docCount)
        {
            foreach (DocTransfer docTransfer in LoadDocumentsFrom(fileName))
            {
                AppData.DocMgr.OpenExternalDoc(docTransfer);

                // The decrement comes after opening, so the limit includes the document just
                // opened.
                if (--docCount <= 0)
                    break;
            }
        }

        internal static IEnumerable<DocTransfer> LoadDocumentsFrom(String fileName)
        {
            DocDSXml docXml = DocTransferData.ReadImportDoc(fileName);
            // A null read gives an empty sequence, so this file adds nothing to the count.
            if (docXml == null)
                yield break;

            DocNodeFolderExtDS folderNode = new DocNodeFolderExtDS(docXml);
            IEnumerable descendants = folderNode.DescendantDocuments;
            foreach (DocNode docNode in descendants)
            {
                DocTransfer docTransfer = new DocTransfer();
                docTransfer.AddDoc(docNode);
                docTransfer.PrepareImport(fileName);

                // Documents are yielded one at a time, so breaking early in OpenDocumentsFrom
                // leaves the rest unprepared.
                yield return docTransfer;
            }
        }
    }
}
