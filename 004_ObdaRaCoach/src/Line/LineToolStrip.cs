/*
 * Shows a line library's active lines as drawn buttons on a toolbar. In normal mode the buttons
 * are sized from the library, and each is registered with the command manager under the line tool
 * with its line as payload, then unregistered when it is disposed. Preview mode keeps the strip's
 * image size and skips registration. Each picture is made by fitting the line into the button area
 * and drawing it into a bitmap (a metafile picture can't be greyed out for a disabled strip under
 * Mono's GDI+, so painting the strip while a modal window disables it would fail).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.ComponentModel;

using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Line {
	public class LineToolStrip : ToolStrip {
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

		public LineToolStrip()
			: base() {
			InitializeComponent();
		}
		public LineToolStrip(IContainer container)
			: base() {
			container.Add(this);
			InitializeComponent();
		}
		public LineToolStrip(LineLib lineLib)
			: base() {
			InitializeComponent();
			AddLineLib(lineLib, false);
		}
		public void SetPreviewLineLib(LineLib lineLib) {
			// Clears the existing items first, so a null library leaves an empty strip.
			ToolStripItem[] oldItems = new ToolStripItem[this.Items.Count];
			this.Items.CopyTo(oldItems, 0);
			this.Items.Clear();
			foreach (ToolStripItem oldItem in oldItems) {
				Image oldImage = oldItem.Image;
				oldItem.Dispose();
				if (oldImage != null) {
					oldImage.Dispose();
				}
			}
			if (lineLib != null) {
				AddLineLib(lineLib, true);
			}
		}
		#endregion construction
		#region LineLib

		private void AddLineLib(LineLib lineLib, bool preview) {
			CmdManager cmdMgr = AppData.CmdMgr;
			this.Text = lineLib.Name;
			// Whitespace is stripped for the name, so "Road Lines" gives
			// "toolbarLineLibRoadLines".
			this.Name = string.Format("toolbarLineLib{0}", Regex.Replace(this.Text, @"\s", string.Empty));
			Size buttonSize;
			Size imageSize;
			// Both modes keep the button 4 pixels larger than the image. A 16x16 scaling size
			// gives 20x20 preview buttons. Library buttons of 24x24 give 20x20 images, and
			// ImageScalingSize is set to match so the strip does not rescale them.
			if (preview) {
				imageSize = ImageScalingSize;
				buttonSize = new Size(imageSize.Width + 4, imageSize.Height + 4);
			} else {
				buttonSize = new Size(lineLib.ButtonWidth, lineLib.ButtonHeight);
				imageSize = new Size(buttonSize.Width - 4, buttonSize.Height - 4);
				ImageScalingSize = imageSize;
			}
			foreach (Line line in lineLib.Lines) {
				if (line.IsActive) {
					ToolStripButton button = new ToolStripButton();
					button.Tag = line;
					button.Text = line.Name;
					button.AutoSize = false;
					button.Size = buttonSize;
					Image image = GenerateLineBitmap(line, imageSize);
					// If no picture is produced, the button falls back to showing the line's name
					// as text.
					if (image != null) {
						button.Image = image;
						button.DisplayStyle = ToolStripItemDisplayStyle.Image;
					} else {
						button.DisplayStyle = ToolStripItemDisplayStyle.Text;
					}
					this.Items.Add(button);
					if (!preview) {
						cmdMgr.RegisterToolStripButtonEx(CmdId.IDTool_Line, button, line);
						// Pairs each registration with unregistration when the button is disposed.
						button.Disposed += new EventHandler(button_Disposed);
					}
				}
			}
		}
		private Image GenerateLineBitmap(Line line, Size size) {

			Rectangle rect = new Rectangle(0, 0, size.Width, size.Height);
			rect.Inflate(-4, -2);
			Line dispLine = Helpers.FitLineToRect(line, rect, true);
			Bitmap image = new Bitmap(size.Width, size.Height);
			using (Graphics grfx = Graphics.FromImage(image)) {
				dispLine.ignoreViewContext = true;
				grfx.SmoothingMode = SmoothingMode.HighQuality;
				grfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
				dispLine.OnDraw(grfx);
			}
			return image;
		}
		private Image GenerateLineMetafile(Line line, Size size) {

			Rectangle rect = new Rectangle(0, 0, size.Width, size.Height);
			Rectangle rect2 = rect;
			// The line is fitted into the rectangle shrunk by 4 pixels on the left and right and 2
			// pixels on the top and bottom, so a 20x20 image gives a 12x16 drawing area, while the
			// metafile frame keeps the full rectangle.
			rect2.Inflate(-4, -2);
			Line dispLine = Helpers.FitLineToRect(line, rect2, true);
			Metafile image;
			// A metafile needs a reference device context. It is borrowed from the control's
			// graphics and released before anything is drawn into the metafile.
			using (Graphics temp = this.CreateGraphics()) {
				IntPtr hdc = temp.GetHdc();
				image = new Metafile(hdc, rect, MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
				temp.ReleaseHdc(hdc);
			}
			using (Graphics grfx = Graphics.FromImage(image)) {
				dispLine.ignoreViewContext = true;
				grfx.SmoothingMode = SmoothingMode.HighQuality;
				grfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
				dispLine.OnDraw(grfx);
			}
			return image;
		}

		private void button_Disposed(object sender, EventArgs e) {
			AppData.CmdMgr.UnregisterToolStripItem((ToolStripButton)sender);
		}
		#endregion LineLib
	}
}
