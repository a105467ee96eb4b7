/*
 * Tree node that carries a Sport in Tag and displays its Name.
 */
using System.Windows.Forms;

namespace ObdaRa.Coach.Sports {
    public class SportTreeNode : TreeNode {
        public SportTreeNode(Sport sport) {
            Tag = sport;
            Text = sport.Name;
            // Uses image 0 whether selected or not.
            ImageIndex = SelectedImageIndex = 0;
        }
    }
}
