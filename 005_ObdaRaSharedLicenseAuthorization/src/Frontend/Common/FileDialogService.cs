/*
 * Wraps the Microsoft.Win32 open and save file dialogs behind IFileDialogService. Each dialog is
 * created on first use and reused afterwards, so settings such as the initial directory carry over
 * between calls. Each call sets the filter and the initial file name and, for opening, selects the
 * filter that matches the file's extension.
 */
namespace ObdaRa.Shared.License.Authorization.Frontend.Common
{
    using System;
    using System.IO;
    using Microsoft.Win32;
    using ObdaRa.Shared.License.Authorization.Frontend.Contract;

    internal class FileDialogService : IFileDialogService
    {
        private OpenFileDialog openFileDlg = null;
        private SaveFileDialog saveFileDlg = null;

        private void InitOpen()
        {
            if (openFileDlg == null)
                openFileDlg = new OpenFileDialog();
        }

        private void InitSave()
        {
            if (saveFileDlg == null)
                saveFileDlg = new SaveFileDialog();
        }

        /// <summary>
        /// When the given path has a directory that exists, the dialog opens there and shows only
        /// the file name; otherwise the full string, or null, becomes FileName.
        /// </summary>
        private void SetInitialFileName(FileDialog fileDlg, string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                string dirName = Path.GetDirectoryName(fileName);
                if (!string.IsNullOrEmpty(dirName) && Directory.Exists(dirName))
                {
                    fileDlg.InitialDirectory = dirName;
                    fileName = Path.GetFileName(fileName);
                }
            }
            fileDlg.FileName = fileName;
        }

        /// <summary>
        /// Returns the 1-based FileDialog.FilterIndex of the first filter whose patterns match the
        /// extension, with 1 as the default. With filter "Text|*.txt|All|*.*" and ".TXT", the dot
        /// is stripped and "*.txt" matches ignoring case, giving 1; ".csv" skips it and hits the
        /// "*.*" wildcard, giving 2.
        /// </summary>
        private int GetFileFilterIndex(string filter, string extension)
        {
            if (string.IsNullOrEmpty(filter) || string.IsNullOrEmpty(extension))
                return 1;

            if (extension[0] == '.')
                extension = extension.Substring(1);

            string[] parts = filter.Split('|');
            if (parts == null || parts.Length <= 1)
                return 1;

            int fileFilterIndex = 0;
            // Patterns sit at the odd positions of the split filter, and a "*.*" pattern matches
            // any extension, so the first one reached wins.
            for (int i = 1; i < parts.Length; i += 2)
            {
                fileFilterIndex++;

                string[] fileTypes = parts[i].Split(';');
                foreach (string fileType in fileTypes)
                {
                    if (fileType.Length >= 3 && fileType.StartsWith("*."))
                    {
                        string fileExtension = fileType.Substring(2);
                        if (fileExtension == "*")
                            return fileFilterIndex;

                        if (fileExtension.Equals(extension, StringComparison.OrdinalIgnoreCase))
                            return fileFilterIndex;
                    }
                }
            }
            return 1;
        }


        #region IFileDialogService Members

        public string[] OpenFiles(string filter, string fileName = null)
        {
            InitOpen();
            openFileDlg.Filter = filter;
            openFileDlg.Multiselect = true;
            SetInitialFileName(openFileDlg, fileName);
            // A null or extensionless file name yields index 1.
            openFileDlg.FilterIndex = GetFileFilterIndex(filter, Path.GetExtension(fileName));

            bool? res = openFileDlg.ShowDialog();
            // A false or null dialog result yields an empty array rather than null, unlike
            // SaveFile.
            if ((res == null) || (!res.Value))
                return new string[0];

            return openFileDlg.FileNames;
        }

        public string SaveFile(string filter, string fileName = null)
        {
            InitSave();
            saveFileDlg.Filter = filter;
            SetInitialFileName(saveFileDlg, fileName);

            bool? res = saveFileDlg.ShowDialog();
            // Returns null when the dialog result is false or null.
            if ((res == null) || (!res.Value))
                return null;

            return saveFileDlg.FileName;
        }

        #endregion
    }
}
