/*
 * Stand-in for the base of the ObteZo file-browser extenders: ties a text box to a browse button
 * that shows the plain WinForms file dialog of the derived class and puts the chosen file name
 * into the text box.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace ObteZo
{
	public abstract class FileBrowserExtenderProviderBase : Component
	{
		/// <summary>Dialog shown by the browse buttons; the derived class sets it.</summary>
		protected FileDialog fileDialog;

		// browse button -> text box it fills
		private Hashtable textBoxes = new Hashtable();

		protected FileBrowserExtenderProviderBase()
		{
		}

		public FileDialog FileDialog
		{
			get { return fileDialog; }
		}

		/// <summary>
		/// A click on button shows the file dialog, starting at the name in textBox; OK puts the
		/// chosen name into textBox.
		/// </summary>
		public void SetBrowseButton(TextBox textBox, Button button)
		{
			if (!textBoxes.ContainsKey(button))
				button.Click += new EventHandler(OnBrowseButtonClick);
			textBoxes[button] = textBox;
		}

		private void OnBrowseButtonClick(object sender, EventArgs e)
		{
			Button button = (Button)sender;
			TextBox textBox = (TextBox)textBoxes[button];
			if (textBox.Text.Length > 0)
				fileDialog.FileName = textBox.Text;
			if (fileDialog.ShowDialog(button.FindForm()) == DialogResult.OK)
				textBox.Text = fileDialog.FileName;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && fileDialog != null)
			{
				fileDialog.Dispose();
				fileDialog = null;
			}
			base.Dispose(disposing);
		}
	}
}
