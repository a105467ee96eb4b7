/*
 * Edits the external link of GraphItemLinkExt items through a read-only path box, a browse button
 * wired to a file dialog and an icon of the chosen file. GetProperty loads the item's URL into the
 * data handler, attaches the link listener once and resets Modified. Choosing a file stores the
 * path in the handler, refreshes the display and marks the page modified. SetProperty writes the
 * URL back only when the handler reports the link as modified. For a mixed value, the controls are
 * flagged and the dialog path and icon are cleared.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using ObdaRa.Coach.Graph.KontextMenu.PageControls;

namespace ObdaRa.Coach.Graph.Pages {
	/// <summary>
	/// Summary description for TPage_LinkExtControl.
	/// </summary>
	public class TPageLinkExtControl : TPageControl {
		private System.Windows.Forms.PictureBox pictureboxFilename;
		private System.Windows.Forms.Button ctrl_buttonFilenameBrowse;
		private System.Windows.Forms.TextBox ctrl_textBoxFilename;
		private ObteZo.OpenFileBrowserExtenderProvider fileBrowserExtenderProvider1;

		public TPageLinkExtControl(){
			InitializeComponent();
			// These dialog settings mean FileOk is raised only for a valid name that points to an
			// existing file.
			this.fileBrowserExtenderProvider1.FileDialog.CheckPathExists = true;
			this.fileBrowserExtenderProvider1.FileDialog.CheckFileExists = true;
			this.fileBrowserExtenderProvider1.FileDialog.ValidateNames = true;

            this.fileBrowserExtenderProvider1.FileDialog.Filter = ObdaRa.Shared.Tools.ResMgr.GetString("UI_FilterList_ExtLink");
		}

		private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TPageLinkExtControl));
            this.pictureboxFilename = new System.Windows.Forms.PictureBox();
            this.fileBrowserExtenderProvider1 = new ObteZo.OpenFileBrowserExtenderProvider();
            this.ctrl_textBoxFilename = new System.Windows.Forms.TextBox();
            this.ctrl_buttonFilenameBrowse = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pictureboxFilename
            // 
            this.pictureboxFilename.Location = new System.Drawing.Point(8, 8);
            this.pictureboxFilename.Name = "pictureboxFilename";
            this.pictureboxFilename.Size = new System.Drawing.Size(32, 32);
            this.pictureboxFilename.TabIndex = 5;
            this.pictureboxFilename.TabStop = false;
            // 
            // fileBrowserExtenderProvider1
            // 
            this.fileBrowserExtenderProvider1.FileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.OnAction_fileBrowserExtenderProvider1_FileDialog_FileOk);
            // 
            // ctrl_textBoxFilename
            // 
            this.ctrl_textBoxFilename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fileBrowserExtenderProvider1.SetBrowseButton(this.ctrl_textBoxFilename, this.ctrl_buttonFilenameBrowse);
            this.ctrl_textBoxFilename.Location = new System.Drawing.Point(48, 14);
            this.ctrl_textBoxFilename.Name = "ctrl_textBoxFilename";
            this.ctrl_textBoxFilename.ReadOnly = true;
            this.ctrl_textBoxFilename.Size = new System.Drawing.Size(192, 20);
            this.ctrl_textBoxFilename.TabIndex = 0;
            this.ctrl_textBoxFilename.TabStop = false;
            this.ctrl_textBoxFilename.Text = "";
            // 
            // ctrl_buttonFilenameBrowse
            // 
            this.ctrl_buttonFilenameBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ctrl_buttonFilenameBrowse.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_buttonFilenameBrowse.Image")));
            this.ctrl_buttonFilenameBrowse.Location = new System.Drawing.Point(248, 14);
            this.ctrl_buttonFilenameBrowse.Name = "ctrl_buttonFilenameBrowse";
            this.ctrl_buttonFilenameBrowse.Size = new System.Drawing.Size(24, 21);
            this.ctrl_buttonFilenameBrowse.TabIndex = 1;
            // 
            // TPageLinkExtControl
            // 
            this.Controls.Add(this.ctrl_textBoxFilename);
            this.Controls.Add(this.ctrl_buttonFilenameBrowse);
            this.Controls.Add(this.pictureboxFilename);
            this.Name = "TPageLinkExtControl";
            this.Size = new System.Drawing.Size(280, 136);
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Reads from the dialog rather than the text box, so a mixed value reads back as an empty
		/// string.
		/// </summary>
		public string Filename {
			get {
				return this.fileBrowserExtenderProvider1.FileDialog.FileName;
			}
			set {
				UpdateUI(value);
			}
		}

		/// <summary>
		/// Sets the text box, the dialog's FileName and the icon together so that all three show
		/// the same path.
		/// </summary>
		private void UpdateUI(string value) {
			this.ctrl_textBoxFilename.Text = value;
			this.fileBrowserExtenderProvider1.FileDialog.FileName = value;
			Icon i = ObdaRa.Coach.Controls.ExtractIcons.GetIcon(value, false, false);
			Image oldImage = this.pictureboxFilename.Image;
			this.pictureboxFilename.Image = ObdaRa.Coach.Controls.ExtractIcons.GetIconOrError(i).ToBitmap();
			if (oldImage != null) oldImage.Dispose();
			if (i != null) i.Dispose();
		}

		public override bool SetProperty(GraphItem item) {
			try {
				GraphItemLinkExt propContainer = item as GraphItemLinkExt;
				if (propContainer == null) return false;

				// Items are left untouched unless the link was changed on this page, so opening
				// and closing the page keeps each item's URL.
				if (this.dataHandler.IsModified(props.Link)){
					propContainer.URL = this.dataHandler.Get(props.Link).GetValue() as string;
				}
				
				return true;
			} catch (Exception) {} // just to catch Cast-Fehler
			return false;
		}
		/// <summary>
		/// The flag ensures the handler is attached only once, although GetProperty runs on every
		/// load.
		/// </summary>
		private void InitListeners(){
			if (!this.initalizedUIUpdateHandler){
				this.dataHandler.AddHandler(props.Link , new ObdaRa.Coach.Graph.KontextMenu.PageControls.MultiHandlerItem.ValueHandler(OnUpdateLink));
				this.initalizedUIUpdateHandler = true;
			}
		}
		private void OnUpdateLink(MultiHandlerItem data){
			if (data == null) return;
			if (data.IsMixed()){
				ObdaRa.Coach.Utils.UIHelpers.SetModified(this.ctrl_textBoxFilename);
				ObdaRa.Coach.Utils.UIHelpers.SetModified(this.ctrl_buttonFilenameBrowse);
				this.fileBrowserExtenderProvider1.FileDialog.FileName = "";
				this.pictureboxFilename.Image = ObdaRa.Coach.Controls.ExtractIcons.GetIconOrError(null).ToBitmap();
			}else{
				UpdateUI(data.GetValue() as string);
			}
		}


		public override bool GetProperty(GraphItem item) {
			try {
				GraphItemLinkExt propContainer = item as GraphItemLinkExt;
				if (propContainer == null) return false;

				dataHandler.InitValue(props.Link , propContainer.URL);
				InitListeners();
				dataHandler.CallWithoutNotify();
				// Cleared last so that loading a value never leaves the page marked as changed.
				this.Modified = false;
				return true;
			}catch(Exception) {} // just to catch Cast-Fehler
			return false;
		}





		protected enum props {
			Link
		}

		private void OnAction_fileBrowserExtenderProvider1_FileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e) {
			string filename = this.fileBrowserExtenderProvider1.FileDialog.FileName;
			// The path goes into the handler first, so that SetProperty later sees the link as
			// modified.
			dataHandler.SetValue(props.Link, filename);
			UpdateUI(filename);
			SetModified();
		}
	}
}
