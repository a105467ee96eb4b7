/*
 * Asks for the password of a named symbol collection and reports which protection scope that
 * password unlocks. The constructor puts the collection name into the hint label. The OK handler
 * checks the typed text against the SymbolProtection passed in. On a match it stores the scope and
 * closes the dialog with OK, so the caller reads PasswordScope only after ShowDialog returns OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObdaRa.Shared;
using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Symbols
{
	public class FormSymCheckPassword : System.Windows.Forms.Form
	{
		private SymbolProtection protection;
		private SymbolProtectionScope scope;
		private System.Windows.Forms.TextBox textBoxNewPwd;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelHint;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private FormSymCheckPassword()
		{
			InitializeComponent();
		}
		
		public FormSymCheckPassword(string symCollName, SymbolProtection protection)
		{
			this.protection = protection;
			
			InitializeComponent();
			
			// The label text loaded from resources is used as the format string, so the collection
			// name fills its {0}; this has to come after InitializeComponent, which creates
			// labelHint.
			labelHint.Text = String.Format(labelHint.Text, symCollName);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSymCheckPassword));
			this.labelHint = new System.Windows.Forms.Label();
			this.textBoxNewPwd = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelHint
			// 
			this.labelHint.AccessibleDescription = resources.GetString("labelHint.AccessibleDescription");
			this.labelHint.AccessibleName = resources.GetString("labelHint.AccessibleName");
			this.labelHint.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelHint.Anchor")));
			this.labelHint.AutoSize = ((bool)(resources.GetObject("labelHint.AutoSize")));
			this.labelHint.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelHint.Dock")));
			this.labelHint.Enabled = ((bool)(resources.GetObject("labelHint.Enabled")));
			this.labelHint.Font = ((System.Drawing.Font)(resources.GetObject("labelHint.Font")));
			this.labelHint.Image = ((System.Drawing.Image)(resources.GetObject("labelHint.Image")));
			this.labelHint.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelHint.ImageAlign")));
			this.labelHint.ImageIndex = ((int)(resources.GetObject("labelHint.ImageIndex")));
			this.labelHint.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelHint.ImeMode")));
			this.labelHint.Location = ((System.Drawing.Point)(resources.GetObject("labelHint.Location")));
			this.labelHint.Name = "labelHint";
			this.labelHint.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelHint.RightToLeft")));
			this.labelHint.Size = ((System.Drawing.Size)(resources.GetObject("labelHint.Size")));
			this.labelHint.TabIndex = ((int)(resources.GetObject("labelHint.TabIndex")));
			this.labelHint.Text = resources.GetString("labelHint.Text");
			this.labelHint.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelHint.TextAlign")));
			this.labelHint.UseMnemonic = false;
			this.labelHint.Visible = ((bool)(resources.GetObject("labelHint.Visible")));
			// 
			// textBoxNewPwd
			// 
			this.textBoxNewPwd.AccessibleDescription = resources.GetString("textBoxNewPwd.AccessibleDescription");
			this.textBoxNewPwd.AccessibleName = resources.GetString("textBoxNewPwd.AccessibleName");
			this.textBoxNewPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxNewPwd.Anchor")));
			this.textBoxNewPwd.AutoSize = ((bool)(resources.GetObject("textBoxNewPwd.AutoSize")));
			this.textBoxNewPwd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxNewPwd.BackgroundImage")));
			this.textBoxNewPwd.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxNewPwd.Dock")));
			this.textBoxNewPwd.Enabled = ((bool)(resources.GetObject("textBoxNewPwd.Enabled")));
			this.textBoxNewPwd.Font = ((System.Drawing.Font)(resources.GetObject("textBoxNewPwd.Font")));
			this.textBoxNewPwd.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxNewPwd.ImeMode")));
			this.textBoxNewPwd.Location = ((System.Drawing.Point)(resources.GetObject("textBoxNewPwd.Location")));
			this.textBoxNewPwd.MaxLength = ((int)(resources.GetObject("textBoxNewPwd.MaxLength")));
			this.textBoxNewPwd.Multiline = ((bool)(resources.GetObject("textBoxNewPwd.Multiline")));
			this.textBoxNewPwd.Name = "textBoxNewPwd";
			this.textBoxNewPwd.PasswordChar = ((char)(resources.GetObject("textBoxNewPwd.PasswordChar")));
			this.textBoxNewPwd.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxNewPwd.RightToLeft")));
			this.textBoxNewPwd.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxNewPwd.ScrollBars")));
			this.textBoxNewPwd.Size = ((System.Drawing.Size)(resources.GetObject("textBoxNewPwd.Size")));
			this.textBoxNewPwd.TabIndex = ((int)(resources.GetObject("textBoxNewPwd.TabIndex")));
			this.textBoxNewPwd.Text = resources.GetString("textBoxNewPwd.Text");
			this.textBoxNewPwd.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxNewPwd.TextAlign")));
			this.textBoxNewPwd.Visible = ((bool)(resources.GetObject("textBoxNewPwd.Visible")));
			this.textBoxNewPwd.WordWrap = ((bool)(resources.GetObject("textBoxNewPwd.WordWrap")));
			// 
			// buttonOK
			// 
			this.buttonOK.AccessibleDescription = resources.GetString("buttonOK.AccessibleDescription");
			this.buttonOK.AccessibleName = resources.GetString("buttonOK.AccessibleName");
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonOK.Anchor")));
			this.buttonOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonOK.BackgroundImage")));
			this.buttonOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonOK.Dock")));
			this.buttonOK.Enabled = ((bool)(resources.GetObject("buttonOK.Enabled")));
			this.buttonOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonOK.FlatStyle")));
			this.buttonOK.Font = ((System.Drawing.Font)(resources.GetObject("buttonOK.Font")));
			this.buttonOK.Image = ((System.Drawing.Image)(resources.GetObject("buttonOK.Image")));
			this.buttonOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOK.ImageAlign")));
			this.buttonOK.ImageIndex = ((int)(resources.GetObject("buttonOK.ImageIndex")));
			this.buttonOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonOK.ImeMode")));
			this.buttonOK.Location = ((System.Drawing.Point)(resources.GetObject("buttonOK.Location")));
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonOK.RightToLeft")));
			this.buttonOK.Size = ((System.Drawing.Size)(resources.GetObject("buttonOK.Size")));
			this.buttonOK.TabIndex = ((int)(resources.GetObject("buttonOK.TabIndex")));
			this.buttonOK.Text = resources.GetString("buttonOK.Text");
			this.buttonOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOK.TextAlign")));
			this.buttonOK.Visible = ((bool)(resources.GetObject("buttonOK.Visible")));
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = resources.GetString("buttonCancel.AccessibleDescription");
			this.buttonCancel.AccessibleName = resources.GetString("buttonCancel.AccessibleName");
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCancel.Anchor")));
			this.buttonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCancel.BackgroundImage")));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonCancel.Dock")));
			this.buttonCancel.Enabled = ((bool)(resources.GetObject("buttonCancel.Enabled")));
			this.buttonCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCancel.FlatStyle")));
			this.buttonCancel.Font = ((System.Drawing.Font)(resources.GetObject("buttonCancel.Font")));
			this.buttonCancel.Image = ((System.Drawing.Image)(resources.GetObject("buttonCancel.Image")));
			this.buttonCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.ImageAlign")));
			this.buttonCancel.ImageIndex = ((int)(resources.GetObject("buttonCancel.ImageIndex")));
			this.buttonCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonCancel.ImeMode")));
			this.buttonCancel.Location = ((System.Drawing.Point)(resources.GetObject("buttonCancel.Location")));
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonCancel.RightToLeft")));
			this.buttonCancel.Size = ((System.Drawing.Size)(resources.GetObject("buttonCancel.Size")));
			this.buttonCancel.TabIndex = ((int)(resources.GetObject("buttonCancel.TabIndex")));
			this.buttonCancel.Text = resources.GetString("buttonCancel.Text");
			this.buttonCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.TextAlign")));
			this.buttonCancel.Visible = ((bool)(resources.GetObject("buttonCancel.Visible")));
			// 
			// FormSymCheckPassword
			// 
			this.AcceptButton = this.buttonOK;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.buttonCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelHint);
			this.Controls.Add(this.textBoxNewPwd);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FormSymCheckPassword";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Set only by a successful OK click; after Cancel or Escape the field keeps its default
		/// value.
		/// </summary>
		public SymbolProtectionScope PasswordScope
		{
			get { return scope; }
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// -- Get password (plain text) 
				string potDecPwd = textBoxNewPwd.Text;
				// An empty entry is rejected before MatchPassword is called, and the return
				// without a DialogResult keeps the dialog open.
				if (potDecPwd.Length == 0)
				{
					textBoxNewPwd.Focus();
					MsgBox.ShowRes("Messages_SymPwd_EnterPwd");
					return;
				}
				// -- Check if we know the password
				SymbolProtectionScope scope = protection.MatchPassword(potDecPwd);
				// On a mismatch the whole entry is selected so typing replaces it.
				if (scope == SymbolProtectionScope.None)
				{
					textBoxNewPwd.Focus();
					textBoxNewPwd.SelectAll();
					MsgBox.ShowRes("Messages_SymPwd_MismatchPwd");
					return;
				}
				
				// -- Well, we successfully matched the given password against 
				//    one of our 'protection/encryption/decryption' passwords.
				this.scope = scope;
				// Setting DialogResult on a modal form closes it, so ShowDialog returns OK.
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				// Any exception from MatchPassword is reported here and the dialog stays open.
				ErrorHandler.ReportError(ex);
			}
		}
	}
}
