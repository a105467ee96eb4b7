/*
 * Shows a LineLib as a tree node: Tag holds it, IsActive sets the check mark and Name sets the
 * text.
 */
using System.Windows.Forms;

namespace ObdaRa.Coach.Line
{
	public class LineLibNode : TreeNode 
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public LineLibNode() 
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="lineLib"></param>
		public LineLibNode(LineLib lineLib)
		{
			this.Tag = lineLib;
			this.Checked = lineLib.IsActive;
			this.ImageIndex = this.SelectedImageIndex = 1;
			UpdateDescription();
		}

		/// <summary>
		/// Needs a LineLib in Tag; after the parameterless constructor Tag is null, and reading
		/// Name throws.
		/// </summary>
		public void UpdateDescription()
		{
			LineLib line = (LineLib) this.Tag;
			this.Text = line.Name;
		}
	}
}
