/*
 * Property page for picture items that shows the picture's file name read-only together with a
 * preview image. GetProperty loads the item's file name into the data handler and registers
 * OnUpdateLink once; that handler refreshes the text box, the file dialog and the preview.
 * Choosing a file with the browse button validates it, stores it in the data handler and marks the
 * page modified. SetProperty later writes the name back to the item only if the handler reports a
 * change.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ObdaRa.Shared.Controls;
using ObdaRa.Coach.Graph.KontextMenu;
using ObdaRa.Coach.Graph.KontextMenu.PageControls;
using ObdaRa.Shared.Utils;
using ObdaRa.Coach.Utils;
using ObdaRa.Coach.Controls;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Graph.Pages
{
	/// <summary>
	/// This is the page-control class for the picture-file-name tabpage.
	/// </summary>
	public class TPageFilenameControl : TPageControl
	{
		private ObdaRa.Shared.Controls.PictureBoxEx pictureboxFilename;
		private System.Windows.Forms.Button ctrl_buttonFilenameBrowse;
		private System.Windows.Forms.TextBox ctrl_textBoxFilename;
		private ObteZo.OpenImageBrowserExtenderProvider fileBrowserExtenderProvider1;

		protected enum props
		{
			Filename = 0
		}


		public TPageFilenameControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clears the preview image once the window handle has been destroyed.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed (e);

			pictureboxFilename.Image = null;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TPageFilenameControl));
			this.pictureboxFilename = new ObdaRa.Shared.Controls.PictureBoxEx();
			this.fileBrowserExtenderProvider1 = new ObteZo.OpenImageBrowserExtenderProvider();
			this.ctrl_textBoxFilename = new System.Windows.Forms.TextBox();
			this.ctrl_buttonFilenameBrowse = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pictureboxFilename
			// 
			this.pictureboxFilename.AccessibleDescription = resources.GetString("pictureboxFilename.AccessibleDescription");
			this.pictureboxFilename.AccessibleName = resources.GetString("pictureboxFilename.AccessibleName");
			this.pictureboxFilename.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pictureboxFilename.Anchor")));
			this.pictureboxFilename.Angle = 0;
			this.pictureboxFilename.AutoDisposeImage = true;
			this.pictureboxFilename.AutoScroll = ((bool)(resources.GetObject("pictureboxFilename.AutoScroll")));
			this.pictureboxFilename.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pictureboxFilename.AutoScrollMargin")));
			this.pictureboxFilename.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pictureboxFilename.AutoScrollMinSize")));
			this.pictureboxFilename.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureboxFilename.BackgroundImage")));
			this.pictureboxFilename.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pictureboxFilename.Dock")));
			this.pictureboxFilename.Enabled = ((bool)(resources.GetObject("pictureboxFilename.Enabled")));
			this.pictureboxFilename.Font = ((System.Drawing.Font)(resources.GetObject("pictureboxFilename.Font")));
			this.pictureboxFilename.Image = null;
			this.pictureboxFilename.ImageAttributes = null;
			this.pictureboxFilename.ImageSize = new System.Drawing.Size(0, 0);
			this.pictureboxFilename.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pictureboxFilename.ImeMode")));
			this.pictureboxFilename.Location = ((System.Drawing.Point)(resources.GetObject("pictureboxFilename.Location")));
			this.pictureboxFilename.Name = "pictureboxFilename";
			this.pictureboxFilename.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pictureboxFilename.RightToLeft")));
			this.pictureboxFilename.Size = ((System.Drawing.Size)(resources.GetObject("pictureboxFilename.Size")));
			this.pictureboxFilename.TabIndex = ((int)(resources.GetObject("pictureboxFilename.TabIndex")));
			this.pictureboxFilename.Text = resources.GetString("pictureboxFilename.Text");
			this.pictureboxFilename.Visible = ((bool)(resources.GetObject("pictureboxFilename.Visible")));
			// 
			// fileBrowserExtenderProvider1
			// 
			this.fileBrowserExtenderProvider1.FileDialog.Filter = resources.GetString("fileBrowserExtenderProvider1.FileDialog.Filter");
			this.fileBrowserExtenderProvider1.FileDialog.InitialDirectory = "C:\\Dokumente und Einstellungen\\ExampleUser\\Eigene Dateien\\Eigene Bilder";
			this.fileBrowserExtenderProvider1.FileDialog.Title = resources.GetString("fileBrowserExtenderProvider1.FileDialog.Title");
			this.fileBrowserExtenderProvider1.FileDialog.FileOk += new System.ComponentModel.CancelEventHandler (this.OnAction_fileBrowserExtenderProvider1_FileDialog_FileOk);
			// 
			// ctrl_textBoxFilename
			// 
			this.ctrl_textBoxFilename.AccessibleDescription = resources.GetString("ctrl_textBoxFilename.AccessibleDescription");
			this.ctrl_textBoxFilename.AccessibleName = resources.GetString("ctrl_textBoxFilename.AccessibleName");
			this.ctrl_textBoxFilename.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_textBoxFilename.Anchor")));
			this.ctrl_textBoxFilename.AutoSize = ((bool)(resources.GetObject("ctrl_textBoxFilename.AutoSize")));
			this.ctrl_textBoxFilename.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_textBoxFilename.BackgroundImage")));
			this.fileBrowserExtenderProvider1.SetBrowseButton(this.ctrl_textBoxFilename, this.ctrl_buttonFilenameBrowse);
			this.ctrl_textBoxFilename.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_textBoxFilename.Dock")));
			this.ctrl_textBoxFilename.Enabled = ((bool)(resources.GetObject("ctrl_textBoxFilename.Enabled")));
			this.ctrl_textBoxFilename.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_textBoxFilename.Font")));
			this.ctrl_textBoxFilename.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_textBoxFilename.ImeMode")));
			this.ctrl_textBoxFilename.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_textBoxFilename.Location")));
			this.ctrl_textBoxFilename.MaxLength = ((int)(resources.GetObject("ctrl_textBoxFilename.MaxLength")));
			this.ctrl_textBoxFilename.Multiline = ((bool)(resources.GetObject("ctrl_textBoxFilename.Multiline")));
			this.ctrl_textBoxFilename.Name = "ctrl_textBoxFilename";
			this.ctrl_textBoxFilename.PasswordChar = ((char)(resources.GetObject("ctrl_textBoxFilename.PasswordChar")));
			this.ctrl_textBoxFilename.ReadOnly = true;
			this.ctrl_textBoxFilename.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_textBoxFilename.RightToLeft")));
			this.ctrl_textBoxFilename.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("ctrl_textBoxFilename.ScrollBars")));
			this.ctrl_textBoxFilename.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_textBoxFilename.Size")));
			this.ctrl_textBoxFilename.TabIndex = ((int)(resources.GetObject("ctrl_textBoxFilename.TabIndex")));
			this.ctrl_textBoxFilename.TabStop = false;
			this.ctrl_textBoxFilename.Text = resources.GetString("ctrl_textBoxFilename.Text");
			this.ctrl_textBoxFilename.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("ctrl_textBoxFilename.TextAlign")));
			this.ctrl_textBoxFilename.Visible = ((bool)(resources.GetObject("ctrl_textBoxFilename.Visible")));
			this.ctrl_textBoxFilename.WordWrap = ((bool)(resources.GetObject("ctrl_textBoxFilename.WordWrap")));
			// 
			// ctrl_buttonFilenameBrowse
			// 
			this.ctrl_buttonFilenameBrowse.AccessibleDescription = resources.GetString("ctrl_buttonFilenameBrowse.AccessibleDescription");
			this.ctrl_buttonFilenameBrowse.AccessibleName = resources.GetString("ctrl_buttonFilenameBrowse.AccessibleName");
			this.ctrl_buttonFilenameBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_buttonFilenameBrowse.Anchor")));
			this.ctrl_buttonFilenameBrowse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_buttonFilenameBrowse.BackgroundImage")));
			this.ctrl_buttonFilenameBrowse.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_buttonFilenameBrowse.Dock")));
			this.ctrl_buttonFilenameBrowse.Enabled = ((bool)(resources.GetObject("ctrl_buttonFilenameBrowse.Enabled")));
			this.ctrl_buttonFilenameBrowse.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("ctrl_buttonFilenameBrowse.FlatStyle")));
			this.ctrl_buttonFilenameBrowse.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_buttonFilenameBrowse.Font")));
			this.ctrl_buttonFilenameBrowse.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_buttonFilenameBrowse.Image")));
			this.ctrl_buttonFilenameBrowse.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_buttonFilenameBrowse.ImageAlign")));
			this.ctrl_buttonFilenameBrowse.ImageIndex = ((int)(resources.GetObject("ctrl_buttonFilenameBrowse.ImageIndex")));
			this.ctrl_buttonFilenameBrowse.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_buttonFilenameBrowse.ImeMode")));
			this.ctrl_buttonFilenameBrowse.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_buttonFilenameBrowse.Location")));
			this.ctrl_buttonFilenameBrowse.Name = "ctrl_buttonFilenameBrowse";
			this.ctrl_buttonFilenameBrowse.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_buttonFilenameBrowse.RightToLeft")));
			this.ctrl_buttonFilenameBrowse.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_buttonFilenameBrowse.Size")));
			this.ctrl_buttonFilenameBrowse.TabIndex = ((int)(resources.GetObject("ctrl_buttonFilenameBrowse.TabIndex")));
			this.ctrl_buttonFilenameBrowse.Text = resources.GetString("ctrl_buttonFilenameBrowse.Text");
			this.ctrl_buttonFilenameBrowse.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_buttonFilenameBrowse.TextAlign")));
			this.ctrl_buttonFilenameBrowse.Visible = ((bool)(resources.GetObject("ctrl_buttonFilenameBrowse.Visible")));
			// 
			// TPageFilenameControl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.ctrl_textBoxFilename);
			this.Controls.Add(this.ctrl_buttonFilenameBrowse);
			this.Controls.Add(this.pictureboxFilename);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "TPageFilenameControl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Reading returns the dialog's file name, which UpdateUI keeps in step with the text box.
		/// </summary>
		public string Filename
		{
			get
			{
				return fileBrowserExtenderProvider1.FileDialog.FileName;
			}
			set
			{
				UpdateUI(value);
			}
		}

		private void UpdateUI(string value)
		{
			ctrl_textBoxFilename.Text = value;
			fileBrowserExtenderProvider1.FileDialog.FileName = value;
			// A file that cannot be loaded leaves the previous preview in place, although the text
			// box and the dialog already hold the new name.
			try
			{
				pictureboxFilename.Image = ImageHelper.FromFile(value);
			}
			catch
			{
				// invalid images will be just ignored
			}
		}

		public override bool SetProperty(GraphItem item)
		{
			try
			{
				GraphItemPicture l_gipicitem = item as GraphItemPicture;
				if (l_gipicitem == null)
					return false;

				// set properies
				if (dataHandler.IsModified((object)props.Filename))
				{
					string l_sValue = dataHandler.Get((object)props.Filename).GetValue() as string;
					l_gipicitem.FileName = l_sValue;
					l_gipicitem.ReInitInsertSize();
				}

				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		private void InitListeners()
		{
			// The flag stops repeated GetProperty calls from adding OnUpdateLink more than once.
			if (!initalizedUIUpdateHandler)
			{
				dataHandler.AddHandler((object)props.Filename, new MultiHandlerItem.ValueHandler(OnUpdateLink));
				initalizedUIUpdateHandler = true;
			}
		}

		private void OnUpdateLink(MultiHandlerItem data)
		{
			if (data == null)
				return;

			// For a mixed value the text box and button are flagged, the dialog name is cleared
			// and an icon bitmap replaces the preview, so no file is loaded.
			if (data.IsMixed())
			{
				ctrl_textBoxFilename.SetModified();
				this.ctrl_buttonFilenameBrowse.SetModified();
				fileBrowserExtenderProvider1.FileDialog.FileName = "";
				pictureboxFilename.Image = ExtractIcons.GetIconOrError(null).ToBitmap();
				return;
			}
			this.UpdateUI(data.GetValue() as string);
		}

		public override bool GetProperty(GraphItem item)
		{
			try
			{
				GraphItemPicture l_gipicitem = item as GraphItemPicture;
				if (l_gipicitem == null)
					return false;

				// Get properties
				dataHandler.InitValue((object)props.Filename, l_gipicitem.FileName);

				// Listeners are registered before CallWithoutNotify, and Modified is reset
				// afterwards so that loading the item does not count as a user change.
				InitListeners();
				dataHandler.CallWithoutNotify();
				Modified = false;

				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		private void OnAction_fileBrowserExtenderProvider1_FileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string l_sFileName = fileBrowserExtenderProvider1.FileDialog.FileName;
			// An invalid file only shows a message; the stored value and the preview stay as they
			// were.
			if (ImageHelper.IsValidImage(l_sFileName))
			{
				dataHandler.SetValue((object)props.Filename, l_sFileName);
				this.UpdateUI(l_sFileName);
				
				SetModified();
			}
			else
			{
				MsgBox.ShowRes("Messages_Image_InvalidFormat");
				e.Cancel = true;
			}
		}


	} // close class
}
