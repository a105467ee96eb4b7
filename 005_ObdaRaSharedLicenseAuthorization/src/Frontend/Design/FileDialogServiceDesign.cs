/*
 * IFileDialogService that shows no dialog: opening returns an empty array and saving returns null,
 * which callers receive as no selection.
 */
using ObdaRa.Shared.License.Authorization.Frontend.Contract;
using System;

namespace ObdaRa.Shared.License.Authorization.Frontend.Design
{
	class FileDialogServiceDesign : IFileDialogService
	{
		#region IFileDialogService Members

		public string[] OpenFiles(string filter, string fileName = null)
		{
			return new String[0];
		}

		public string SaveFile(string filter, string fileName = null)
		{
			return null;
		}

		#endregion
	}
}
