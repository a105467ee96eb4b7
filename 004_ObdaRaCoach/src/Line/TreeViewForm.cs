/*
 * A plain tool window holding one tree view that fills it; the line options panel opens it in
 * debug builds to look at the line library XML.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObdaRa.Coach.Line
{
	/// <summary>
	/// Tool window with a tree view.
	/// </summary>
	public class TreeViewForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TreeView treeView;

		public TreeViewForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.treeView = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// treeView
			// 
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.Location = new System.Drawing.Point(0, 0);
			this.treeView.Name = "treeView";
			this.treeView.Size = new System.Drawing.Size(300, 400);
			this.treeView.TabIndex = 0;
			// 
			// TreeViewForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(300, 400);
			this.Controls.Add(this.treeView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "TreeViewForm";
			this.ShowInTaskbar = false;
			this.Text = "XML Tree";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
