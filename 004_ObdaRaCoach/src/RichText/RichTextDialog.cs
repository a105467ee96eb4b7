/*
 * Form that hosts a caller-supplied RichTextBoxEx between a formatting tool strip and OK/Cancel
 * buttons, and reports the choice through those buttons' DialogResult values. The caller keeps
 * ownership of the text box: it is docked into the panel on construction and taken out again when
 * the form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ObdaRa.Coach.RichText
{
	public class RichTextDialog : Form
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		
		private RichTextToolStrip richTextToolStrip;
		private System.Windows.Forms.Panel panelRichText;
		private RichTextBoxEx richTextBox;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RichTextDialog));
			this.panelButtons = new System.Windows.Forms.Panel();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.panelRichText = new System.Windows.Forms.Panel();
			this.richTextToolStrip = new ObdaRa.Coach.RichText.RichTextToolStrip(this.components);
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelButtons
			// 
			this.panelButtons.AccessibleDescription = null;
			this.panelButtons.AccessibleName = null;
			resources.ApplyResources(this.panelButtons, "panelButtons");
			this.panelButtons.BackgroundImage = null;
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Controls.Add(this.buttonOK);
			this.panelButtons.Font = null;
			this.panelButtons.Name = "panelButtons";
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = null;
			this.buttonCancel.AccessibleName = null;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackgroundImage = null;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Font = null;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.AccessibleDescription = null;
			this.buttonOK.AccessibleName = null;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.BackgroundImage = null;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Font = null;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// panelRichText
			// 
			this.panelRichText.AccessibleDescription = null;
			this.panelRichText.AccessibleName = null;
			resources.ApplyResources(this.panelRichText, "panelRichText");
			this.panelRichText.BackgroundImage = null;
			this.panelRichText.Font = null;
			this.panelRichText.Name = "panelRichText";
			// 
			// richTextToolStrip
			// 
			this.richTextToolStrip.AccessibleDescription = null;
			this.richTextToolStrip.AccessibleName = null;
			resources.ApplyResources(this.richTextToolStrip, "richTextToolStrip");
			this.richTextToolStrip.BackgroundImage = null;
			this.richTextToolStrip.Font = null;
			this.richTextToolStrip.Name = "richTextToolStrip";
			this.richTextToolStrip.SelectedFontName = "Verdana";
			this.richTextToolStrip.SelectedFontSize = 10;
			// 
			// RichTextDialog
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.panelRichText);
			this.Controls.Add(this.richTextToolStrip);
			this.Controls.Add(this.panelButtons);
			this.Font = null;
			this.MinimizeBox = false;
			this.Name = "RichTextDialog";
			this.ShowInTaskbar = false;
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Leaves richTextBox null, so the panel stays empty and OnClosed removes nothing.
		/// </summary>
		public RichTextDialog() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		
		public RichTextDialog(RichTextBoxEx richTextBox) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.richTextBox = richTextBox;
			
			// Puts the borrowed box first in tab order and makes it fill the panel.
			this.richTextBox.TabIndex = 0;
			this.richTextBox.Dock = DockStyle.Fill;
			
			panelRichText.Controls.Add( this.richTextBox );
		}

		protected override void OnClosed( EventArgs e ) {
			base.OnClosed( e );
			
			// If "richtextbox" control is set, then remove it from "panelRichText" control so it
			//   doesn't get hit by "Dispose" which is called after this event.
			if( this.richTextBox != null ) {
				panelRichText.Controls.Remove( this.richTextBox );
			}
		}
		
		public RichTextToolStrip RtfToolBar {
			get {
				return this.richTextToolStrip;
			}
		}
		
		/// <summary>
		/// No AcceptButton is set, so plain Enter reaches the text box; returning true for
		/// Shift+Enter stops that key from also being passed to it.
		/// </summary>
		protected override bool ProcessCmdKey( ref Message msg, Keys keyData ) {
			// Make shift-enter the same as the OK button.
			if( keyData == ( Keys.Enter | Keys.Shift ) ) {
				buttonOK.PerformClick();
				return true;
			}
			
			return base.ProcessCmdKey (ref msg, keyData);
		}
	}
}
