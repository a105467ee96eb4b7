/*
 * Gives the base file-browser extender an OpenFileDialog, so its picker asks for an existing file.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObteZo
{
	[ToolboxBitmap(typeof(OpenFileDialog))]
	public class OpenFileBrowserExtenderProvider : FileBrowserExtenderProviderBase
	{
		public OpenFileBrowserExtenderProvider() : base()
		{
			this.fileDialog = new OpenFileDialog();
		}
	}
}
