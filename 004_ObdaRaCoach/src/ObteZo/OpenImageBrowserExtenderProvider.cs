/*
 * Form extender that offers an image open-file dialog, taking the FileDialog of an
 * ImageOpenFileDialog into the inherited fileDialog field.
 */
using System.Windows.Forms;
using System.Drawing;
using ObdaRa.Shared.Tools;
using ObdaRa.Coach.Controls;

namespace ObteZo
{
	[ToolboxBitmap(typeof(OpenFileDialog))]
	public class OpenImageBrowserExtenderProvider : FileBrowserExtenderProviderBase
	{
		public OpenImageBrowserExtenderProvider()
			: base()
		{
			ImageOpenFileDialog dlg = new ImageOpenFileDialog();
			fileDialog = dlg.FileDialog;
		}
	}
}
