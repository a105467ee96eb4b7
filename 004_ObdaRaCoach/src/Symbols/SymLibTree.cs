/*
 * Tree nodes for a symbol library collection, its libraries and their symbols. Each node keeps its
 * model object in Tag and copies that object's name and active flag into its text and check box.
 * The collection node also chooses its icon and text colour from the collection's access and edit
 * protection. UpdateDescription refreshes a node after its model changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace ObdaRa.Coach.Symbols {
	public class SymLibCollNode : TreeNode {
		public SymLibCollNode() : base() {
		}

		public SymLibCollNode(SymbolLibCollection symLibColl) : base() {
			this.Tag = symLibColl;
			this.Checked = symLibColl.IsActive;
			UpdateDescription();
		}

		/// <summary>
		/// Checks run from most to least restrictive: no access shows red, no edit shows blue, and
		/// an otherwise protected collection or an unprotected one uses the default colour with its
		/// own icon.
		/// </summary>
		public void UpdateDescription() {
			SymbolLibCollection symLibColl = (SymbolLibCollection) this.Tag;
			this.Text = symLibColl.Name;

			SymLibTViewNodeImage imgIndex;
			if (!symLibColl.Protection.CanAccess) {
				imgIndex = SymLibTViewNodeImage.SymLibCollLockAccess;
				this.ForeColor = Color.Red;
			} else if (!symLibColl.Protection.CanEdit) {
				imgIndex = SymLibTViewNodeImage.SymLibCollLockEdit;
				this.ForeColor = Color.Blue;
			} else if (symLibColl.Protection.IsProtected) {
				imgIndex = SymLibTViewNodeImage.SymLibCollProt;
				this.ForeColor = Color.Empty;
			} else {
				imgIndex = SymLibTViewNodeImage.SymLibColl;
				this.ForeColor = Color.Empty;
			}
			int img = (int) imgIndex;
			this.SelectedImageIndex = img;
			this.ImageIndex = img;
		}
	}

	public class SymbolLibNode : TreeNode {
		public SymbolLibNode() : base() {
		}

		public SymbolLibNode(SymbolLib symLib) : base() {
			this.Tag = symLib;
			this.Checked = symLib.IsActive;
			this.SelectedImageIndex = this.ImageIndex = 5;
			UpdateDescription();
		}

		public void UpdateDescription() {
			SymbolLib symLib = (SymbolLib) this.Tag;
			this.Text = symLib.Name;
		}

		/// <summary>
		/// Lazily yields the Tag of each checked child. Every child must be a SymbolNode, or the
		/// foreach cast throws.
		/// </summary>
		public IEnumerable<Symbol> CheckedSymbols {
			get {
				foreach (SymbolNode symNode in this.Nodes) {
					if (!symNode.Checked) {
						continue;
					}
					yield return (Symbol)symNode.Tag;
				}
			}
		}

		/// <summary>
		/// Gives each child node its own Symbol clone with Id reset to 0, so later edits leave the
		/// original symbols untouched.
		/// </summary>
		public void CloneChildSymbols() {
			foreach (SymbolNode symNode in this.Nodes) {
				Symbol sym = (Symbol) ((Symbol)symNode.Tag).Clone();
				sym.Id = 0;
				symNode.Tag = sym;
			}
		}
	}

	public class SymbolNode : TreeNode {
		public SymbolNode() : base() {
		}

		public SymbolNode(Symbol symbol) : base() {
			this.Tag = symbol;
			this.Checked = symbol.IsActive;
			this.SelectedImageIndex = this.ImageIndex = 6;
			UpdateDescription();
		}

		public void UpdateDescription() {
			Symbol symbol = (Symbol) this.Tag;
			this.Text = symbol.Name;
		}
	}
}
