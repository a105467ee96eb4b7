/*
 * Shows a symbol library's active symbols as picture buttons. As a toolbar the buttons take the
 * library's preview size; in the symbol palette they take its palette size and the strip wraps its
 * buttons into rows across the palette page. In both cases each button is registered with the
 * command manager under the symbol tool with its symbol as payload, and unregistered when it is
 * disposed. Preview mode (options page) shows given symbols at the strip's image size and skips
 * registration. Each button holds its symbol in Tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using ObdaRa.Coach.Frame;

namespace ObdaRa.Coach.Symbols {
	public class SymToolStrip : ToolStrip {
		#region construction

		private IContainer components = null;
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion	// Component Designer generated code

		public SymToolStrip()
			: base() {
			InitializeComponent();
		}
		public SymToolStrip(IContainer container)
			: base() {
			container.Add(this);
			InitializeComponent();
		}
		public SymToolStrip(SymbolLib symLib)
			: this(symLib, false) {
		}
		/// <summary>
		/// symPal builds the strip for a page of the symbol palette.
		/// </summary>
		public SymToolStrip(SymbolLib symLib, bool symPal)
			: base() {
			InitializeComponent();
			if (symPal) {
				this.GripStyle = ToolStripGripStyle.Hidden;
				this.CanOverflow = false;
				this.LayoutStyle = ToolStripLayoutStyle.Flow;
				this.Dock = DockStyle.Top;
			}
			AddSymLib(symLib, symLib.ActiveSymbols, symPal ? ButtonMode.SymPal : ButtonMode.Toolbar);
		}
		public void SetPreviewSymLib(SymbolLib symLib, IEnumerable<Symbol> symbols) {
			// Clears the existing items first, so a null library leaves an empty strip.
			this.Items.Clear();
			if (symLib != null) {
				AddSymLib(symLib, symbols, ButtonMode.Preview);
			}
		}
		#endregion construction
		#region SymLib

		private enum ButtonMode {
			Toolbar,
			SymPal,
			Preview
		}

		private void AddSymLib(SymbolLib symLib, System.Collections.IEnumerable symbols, ButtonMode mode) {
			this.Text = symLib.Name;
			// Whitespace is stripped for the name, so "Small Balls" gives "toolbarSymLibSmallBalls".
			this.Name = string.Format("toolbarSymLib{0}", Regex.Replace(this.Text, @"\s", string.Empty));
			Size buttonSize;
			Size imageSize;
			// The button is 4 pixels larger than the image in every mode.
			if (mode == ButtonMode.Preview) {
				imageSize = ImageScalingSize;
				buttonSize = new Size(imageSize.Width + 4, imageSize.Height + 4);
			} else {
				if (mode == ButtonMode.SymPal) {
					buttonSize = new Size(symLib.ButtonWidthSymPal, symLib.ButtonHeightSymPal);
				} else {
					buttonSize = new Size(symLib.ButtonWidth, symLib.ButtonHeight);
				}
				imageSize = new Size(buttonSize.Width - 4, buttonSize.Height - 4);
				ImageScalingSize = imageSize;
			}
			foreach (Symbol symbol in symbols) {
				ToolStripButton button = new ToolStripButton();
				button.Tag = symbol;
				button.Text = symbol.Name;
				button.AutoSize = false;
				button.Size = buttonSize;
				Image image = symbol.GetIcon(imageSize);
				// A symbol whose image can't be read shows its name instead.
				if (image != null) {
					button.Image = image;
					button.DisplayStyle = ToolStripItemDisplayStyle.Image;
				} else {
					button.DisplayStyle = ToolStripItemDisplayStyle.Text;
				}
				this.Items.Add(button);
				if (mode != ButtonMode.Preview) {
					AppData.CmdMgr.RegisterToolStripButtonEx(CmdId.IDTool_Symbol, button, symbol);
					button.Disposed += new EventHandler(button_Disposed);
				}
			}
		}

		private void button_Disposed(object sender, EventArgs e) {
			AppData.CmdMgr.UnregisterToolStripItem((ToolStripButton)sender);
		}
		#endregion SymLib
	}
}
