/*
 * Gives the base file-browser extender a SaveFileDialog, so its picker asks for a file to save.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObteZo
{
	[ToolboxBitmap(typeof(SaveFileDialog))]
	public class SaveFileBrowserExtenderProvider : FileBrowserExtenderProviderBase
	{		
		public SaveFileBrowserExtenderProvider() : base()
		{					
			this.fileDialog = new SaveFileDialog();
		}
	}	
}
