/*
 * Shows a Line as a tree node: Tag holds it, IsActive gives the check mark and Name gives the
 * text.
 */
using System.Windows.Forms;

namespace ObdaRa.Coach.Line 
{
	/// <summary>
	/// A TreeNode that holds a reference to an Line
	/// </summary>
	public class LineNode : TreeNode 
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public LineNode() 
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="line"></param>
		public LineNode(Line line)
		{
			this.Tag = line;
			this.Checked = line.IsActive;
			// Setting both indexes keeps the icon unchanged when the node is selected.
			this.ImageIndex = this.SelectedImageIndex = 2;
			UpdateDescription();
		}

		public void UpdateDescription()
		{
			Line line = (Line) this.Tag;
			this.Text = line.Name;
		}
	}
}
