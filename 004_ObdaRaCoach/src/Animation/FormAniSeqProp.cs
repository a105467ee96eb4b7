/*
 * Edits the six visibility flags of one animation sequence. The constructor copies the sequence's
 * values into the controls. Every checkbox change marks the dialog as modified, and a trailing '*'
 * in the title shows that state. On closing, the checkbox states are written back to the sequence
 * only after OK, and only if something changed.
 */
namespace ObdaRa.Coach.Animation
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class FormAniSeqProp : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox gbItemVisible;
		private System.Windows.Forms.CheckBox cbItemVisible;
		private System.Windows.Forms.CheckBox cbItemVisibleAfter;
		private System.Windows.Forms.CheckBox cbItemVisibleBefore;
		private System.Windows.Forms.GroupBox gbPathVisible;
		private System.Windows.Forms.CheckBox cbPathVisible;
		private System.Windows.Forms.CheckBox cbPathVisibleAfter;
		private System.Windows.Forms.CheckBox cbPathVisibleBefore;
		private System.Windows.Forms.TextBox tbStartFrame;
		private System.Windows.Forms.TextBox tbStopFrame;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Sequence given to the constructor. It is read on open and written back in OnClosing.
		/// </summary>
		private AnimationSequence seq;
		/// <summary>
		/// Set to true by any checkbox change and reset after loading.
		/// </summary>
		private bool modified;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAniSeqProp));
			gbItemVisible = new System.Windows.Forms.GroupBox();
			cbItemVisible = new System.Windows.Forms.CheckBox();
			cbItemVisibleAfter = new System.Windows.Forms.CheckBox();
			cbItemVisibleBefore = new System.Windows.Forms.CheckBox();
			gbPathVisible = new System.Windows.Forms.GroupBox();
			cbPathVisible = new System.Windows.Forms.CheckBox();
			cbPathVisibleAfter = new System.Windows.Forms.CheckBox();
			cbPathVisibleBefore = new System.Windows.Forms.CheckBox();
			tbStartFrame = new System.Windows.Forms.TextBox();
			tbStopFrame = new System.Windows.Forms.TextBox();
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			btnOK = new System.Windows.Forms.Button();
			btnCancel = new System.Windows.Forms.Button();
			gbItemVisible.SuspendLayout();
			gbPathVisible.SuspendLayout();
			SuspendLayout();
			// 
			// gbItemVisible
			// 
			resources.ApplyResources(gbItemVisible, "gbItemVisible");
			gbItemVisible.Controls.Add(cbItemVisible);
			gbItemVisible.Controls.Add(cbItemVisibleAfter);
			gbItemVisible.Controls.Add(cbItemVisibleBefore);
			gbItemVisible.Name = "gbItemVisible";
			gbItemVisible.TabStop = false;
			// 
			// cbItemVisible
			// 
			resources.ApplyResources(cbItemVisible, "cbItemVisible");
			cbItemVisible.Name = "cbItemVisible";
			cbItemVisible.UseVisualStyleBackColor = true;
			cbItemVisible.CheckedChanged += new System.EventHandler(cb_CheckedChanged);
			// 
			// cbItemVisibleAfter
			// 
			resources.ApplyResources(cbItemVisibleAfter, "cbItemVisibleAfter");
			cbItemVisibleAfter.Name = "cbItemVisibleAfter";
			cbItemVisibleAfter.UseVisualStyleBackColor = true;
			cbItemVisibleAfter.CheckedChanged += new System.EventHandler(cb_CheckedChanged);
			// 
			// cbItemVisibleBefore
			// 
			resources.ApplyResources(cbItemVisibleBefore, "cbItemVisibleBefore");
			cbItemVisibleBefore.Name = "cbItemVisibleBefore";
			cbItemVisibleBefore.UseVisualStyleBackColor = true;
			cbItemVisibleBefore.CheckedChanged += new System.EventHandler(cb_CheckedChanged);
			// 
			// gbPathVisible
			// 
			resources.ApplyResources(gbPathVisible, "gbPathVisible");
			gbPathVisible.Controls.Add(cbPathVisible);
			gbPathVisible.Controls.Add(cbPathVisibleAfter);
			gbPathVisible.Controls.Add(cbPathVisibleBefore);
			gbPathVisible.Name = "gbPathVisible";
			gbPathVisible.TabStop = false;
			// 
			// cbPathVisible
			// 
			resources.ApplyResources(cbPathVisible, "cbPathVisible");
			cbPathVisible.Name = "cbPathVisible";
			cbPathVisible.UseVisualStyleBackColor = true;
			cbPathVisible.CheckedChanged += new System.EventHandler(cb_CheckedChanged);
			// 
			// cbPathVisibleAfter
			// 
			resources.ApplyResources(cbPathVisibleAfter, "cbPathVisibleAfter");
			cbPathVisibleAfter.Name = "cbPathVisibleAfter";
			cbPathVisibleAfter.UseVisualStyleBackColor = true;
			cbPathVisibleAfter.CheckedChanged += new System.EventHandler(cb_CheckedChanged);
			// 
			// cbPathVisibleBefore
			// 
			resources.ApplyResources(cbPathVisibleBefore, "cbPathVisibleBefore");
			cbPathVisibleBefore.Name = "cbPathVisibleBefore";
			cbPathVisibleBefore.UseVisualStyleBackColor = true;
			cbPathVisibleBefore.CheckedChanged += new System.EventHandler(cb_CheckedChanged);
			// 
			// tbStartFrame
			// 
			resources.ApplyResources(tbStartFrame, "tbStartFrame");
			tbStartFrame.Name = "tbStartFrame";
			// 
			// tbStopFrame
			// 
			resources.ApplyResources(tbStopFrame, "tbStopFrame");
			tbStopFrame.Name = "tbStopFrame";
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// 
			// btnOK
			// 
			resources.ApplyResources(btnOK, "btnOK");
			btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			btnOK.Name = "btnOK";
			btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(btnCancel, "btnCancel");
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Name = "btnCancel";
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// FormAniSeqProp
			// 
			AcceptButton = btnOK;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = btnCancel;
			Controls.Add(btnCancel);
			Controls.Add(btnOK);
			Controls.Add(label2);
			Controls.Add(label1);
			Controls.Add(tbStopFrame);
			Controls.Add(tbStartFrame);
			Controls.Add(gbPathVisible);
			Controls.Add(gbItemVisible);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			Name = "FormAniSeqProp";
			ShowIcon = false;
			ShowInTaskbar = false;
			gbItemVisible.ResumeLayout(false);
			gbItemVisible.PerformLayout();
			gbPathVisible.ResumeLayout(false);
			gbPathVisible.PerformLayout();
			ResumeLayout(false);
			PerformLayout();

		}
		#endregion

		public FormAniSeqProp()
		{
			InitializeComponent();
		}

		public FormAniSeqProp(AnimationSequence seq) : this()
		{
			this.seq = seq;
			tbStartFrame.Text = seq.StartFrame.ToString();
			tbStopFrame.Text = seq.StopFrame.ToString();
			cbItemVisibleBefore.Checked = seq.ItemVisibleBefore;
			cbItemVisible.Checked = seq.ItemVisible;
			cbItemVisibleAfter.Checked = seq.ItemVisibleAfter;
			cbPathVisibleBefore.Checked = seq.PathVisibleBefore;
			cbPathVisible.Checked = seq.PathVisible;
			cbPathVisibleAfter.Checked = seq.PathVisibleAfter;
			if (!seq.HasPath)
			{
				gbPathVisible.Enabled = false;
			}

			// Setting Checked to true above raises CheckedChanged, which marks the dialog
			// modified. This call clears that flag and removes the '*' again, so a dialog that was
			// only loaded saves nothing.
			SetModified(false);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// With Cancel, or with no checkbox change, the sequence is left untouched. The frame
			// text boxes are never copied back.
			if (this.DialogResult == DialogResult.OK && modified)
			{
				seq.ItemVisibleBefore = cbItemVisibleBefore.Checked;
				seq.ItemVisible = cbItemVisible.Checked;
				seq.ItemVisibleAfter = cbItemVisibleAfter.Checked;
				seq.PathVisibleBefore = cbPathVisibleBefore.Checked;
				seq.PathVisible = cbPathVisible.Checked;
				seq.PathVisibleAfter = cbPathVisibleAfter.Checked;
			}
			base.OnClosing(e);
		}

		private void cb_CheckedChanged(object sender, EventArgs e)
		{
			SetModified(true);
		}

		private void SetModified(bool modified)
		{
			// The title is changed only when the state flips. TrimEnd removes every trailing '*',
			// so "Seq*" becomes "Seq", and then one '*' is added back if the dialog is modified.
			if (this.modified != modified)
			{
				this.modified = modified;
				string text = this.Text;
				text = text.TrimEnd('*');
				if (modified)
				{
					text += '*';
				}
				this.Text = text;
			}
		}
	}
}
