using System;

namespace ObdaRa.Coach.Graph.Pages
{
	[System.ComponentModel.ToolboxItem(false)]
	public class TPageColorControl : TPageControl
	{
		private System.Windows.Forms.Label labelFG;
		private System.Windows.Forms.Label labelBG;
		private System.Windows.Forms.Button ctrl_buttonSwapColors;
		private System.Windows.Forms.Label label1;
		private ObdaRa.Coach.Controls.ColorButton ctrl_ColorFG;
		private ObdaRa.Coach.Controls.ColorButton ctrl_ColorBG;
		private ObdaRa.Coach.Controls.NumericUpDownWithInputHandler ctrl_borderWidth;

		public TPageColorControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected enum props
		{
			ColorFG,
			ColorBG,
			Width
		}

		private void InitListeners()
		{
			if (!initalizedUIUpdateHandler)
			{
				dataHandler.AddHandler(props.ColorFG, new ObdaRa.Coach.Graph.KontextMenu.PageControls.MultiHandlerItem.ValueHandler(this.OnUpdateColorFG));
				dataHandler.AddHandler(props.ColorBG, new ObdaRa.Coach.Graph.KontextMenu.PageControls.MultiHandlerItem.ValueHandler(this.OnUpdateColorBG));
				dataHandler.AddHandler(props.Width, new ObdaRa.Coach.Graph.KontextMenu.PageControls.MultiHandlerItem.ValueHandler(this.OnUpdateWidth));
				initalizedUIUpdateHandler = true;
			}
		}

		private void OnActionBorderWidth_ValueChanged(object sender, System.EventArgs e)
		{
			dataHandler.SetValue(props.Width, decimal.ToInt32(ctrl_borderWidth.Value));
			dataHandler.CallWithoutNotify();
			SetModified();
		}

		private void OnActionButtonSwapColors_Click(object sender, System.EventArgs e)
		{
			System.Drawing.Color swapFG = (System.Drawing.Color)dataHandler.Get(props.ColorFG).GetValue();
			System.Drawing.Color swapBG = (System.Drawing.Color)dataHandler.Get(props.ColorBG).GetValue();

			dataHandler.SetValue(props.ColorFG, swapBG);
			dataHandler.SetValue(props.ColorBG, swapFG);

			dataHandler.CallWithoutNotify(props.ColorFG);
			dataHandler.CallWithoutNotify(props.ColorBG);

			//manually update the button display
			ctrl_ColorBG.Invalidate();
			ctrl_ColorFG.Invalidate();

			SetModified();
		}

		private void OnActionPanelFG_Click(object sender, System.EventArgs e)
		{
			OnActionPanelColorClick(sender, props.ColorFG);
		}

		private void OnActionPanelBG_Click(object sender, System.EventArgs e)
		{
			OnActionPanelColorClick(sender, props.ColorBG);
		}

		private void OnActionPanelColorClick(object sender, props key)
		{
			ObdaRa.Coach.Controls.ColorButton cb = sender as ObdaRa.Coach.Controls.ColorButton;
			if (cb != null)
			{
				dataHandler.SetValue(key, cb.Color);
				cb.Invalidate();
				SetModified();
			}
		}

		private void OnUpdateColorFG(ObdaRa.Coach.Graph.KontextMenu.PageControls.MultiHandlerItem data)
		{
			if (data == null) return;//should not happen

			ctrl_buttonSwapColors.Visible = !SupportsMultipleItems;//we need single items because we need to watch which one is foreground or background
			if (data.IsMixed())
			{
				Coach.Utils.UIHelpers.SetModified(ctrl_ColorFG);
			}
			else
			{
				ctrl_ColorFG.Color = (System.Drawing.Color)data.GetValue();
			}
		}

		private void OnUpdateColorBG(ObdaRa.Coach.Graph.KontextMenu.PageControls.MultiHandlerItem data)
		{
			if (data == null) return;//should not happen

			ctrl_buttonSwapColors.Visible = !SupportsMultipleItems;//we need single items because we need to watch which one is foreground or background
			if (data.IsMixed())
			{
				Coach.Utils.UIHelpers.SetModified(ctrl_ColorBG);
			}
			else
			{
				ctrl_ColorBG.Color = (System.Drawing.Color)data.GetValue();
			}
		}

		private void OnUpdateWidth(ObdaRa.Coach.Graph.KontextMenu.PageControls.MultiHandlerItem data)
		{
			if (data == null) return;//should not happen

			if (data.IsMixed())
			{
				Coach.Utils.UIHelpers.SetModified(ctrl_borderWidth);
			}
			else
			{
				ctrl_borderWidth.Value = (decimal)((int)data.GetValue());
			}
		}

		public override bool SetProperty(GraphItem item)
		{
			try
			{
				if (dataHandler.IsModified(props.ColorFG))
				{
					System.Drawing.Color fg = item.Foreground;
					System.Drawing.Color sel = (System.Drawing.Color)dataHandler.Get(props.ColorFG).GetValue();
					item.Foreground = this.EditColorWithoutAlpha(fg, sel);
				}
				if (dataHandler.IsModified(props.ColorBG))
				{
					System.Drawing.Color bg = item.Background;
					System.Drawing.Color sel = (System.Drawing.Color)dataHandler.Get(props.ColorBG).GetValue();
					item.Background = this.EditColorWithoutAlpha(bg, sel);
				}
				if (dataHandler.IsModified(props.Width))
				{
					int num = (int)dataHandler.Get(props.Width).GetValue();
					item.ObjWidth = decimal.ToInt32(num);
				}
				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		public override bool GetProperty(GraphItem item)
		{
			try
			{
				dataHandler.InitValue(props.ColorFG, System.Drawing.Color.FromArgb(255, item.Foreground));
				dataHandler.InitValue(props.ColorBG, System.Drawing.Color.FromArgb(255, item.Background));
				dataHandler.InitValue(props.Width, ObdaRa.Coach.Utils.Helpers.Between(item.ObjWidth, ctrl_borderWidth.Minimum, ctrl_borderWidth.Maximum));
				InitListeners();
				dataHandler.CallWithoutNotify();
				Modified = false;
				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		// {{{ START MANUAL CODE SECTION }}}
		/// <summary>
		/// A color with has always full alpha (255), so it can be visible and selectable. So we only update
		/// the values from col2 but keep col1.Alpha (full transparent color can be selected because we need access to it then).
		/// </summary>
		public System.Drawing.Color EditColorWithoutAlpha(System.Drawing.Color colorWithAlpha, System.Drawing.Color col2)
		{
			return System.Drawing.Color.FromArgb(colorWithAlpha.A, col2);
		}
		// {{{ END MANUAL CODE SECTION }}}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TPageColorControl));
			this.labelFG = new System.Windows.Forms.Label();
			this.labelBG = new System.Windows.Forms.Label();
			this.ctrl_borderWidth = new ObdaRa.Coach.Controls.NumericUpDownWithInputHandler();
			this.ctrl_buttonSwapColors = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.ctrl_ColorFG = new ObdaRa.Coach.Controls.ColorButton();
			this.ctrl_ColorBG = new ObdaRa.Coach.Controls.ColorButton();
			((System.ComponentModel.ISupportInitialize)(this.ctrl_borderWidth)).BeginInit();
			this.SuspendLayout();
			// 
			// labelFG
			// 
			this.labelFG.AccessibleDescription = resources.GetString("labelFG.AccessibleDescription");
			this.labelFG.AccessibleName = resources.GetString("labelFG.AccessibleName");
			this.labelFG.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelFG.Anchor")));
			this.labelFG.AutoSize = ((bool)(resources.GetObject("labelFG.AutoSize")));
			this.labelFG.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelFG.Dock")));
			this.labelFG.Enabled = ((bool)(resources.GetObject("labelFG.Enabled")));
			this.labelFG.Font = ((System.Drawing.Font)(resources.GetObject("labelFG.Font")));
			this.labelFG.Image = ((System.Drawing.Image)(resources.GetObject("labelFG.Image")));
			this.labelFG.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelFG.ImageAlign")));
			this.labelFG.ImageIndex = ((int)(resources.GetObject("labelFG.ImageIndex")));
			this.labelFG.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelFG.ImeMode")));
			this.labelFG.Location = ((System.Drawing.Point)(resources.GetObject("labelFG.Location")));
			this.labelFG.Name = "labelFG";
			this.labelFG.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelFG.RightToLeft")));
			this.labelFG.Size = ((System.Drawing.Size)(resources.GetObject("labelFG.Size")));
			this.labelFG.TabIndex = ((int)(resources.GetObject("labelFG.TabIndex")));
			this.labelFG.Text = resources.GetString("labelFG.Text");
			this.labelFG.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelFG.TextAlign")));
			this.labelFG.Visible = ((bool)(resources.GetObject("labelFG.Visible")));
			// 
			// labelBG
			// 
			this.labelBG.AccessibleDescription = resources.GetString("labelBG.AccessibleDescription");
			this.labelBG.AccessibleName = resources.GetString("labelBG.AccessibleName");
			this.labelBG.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelBG.Anchor")));
			this.labelBG.AutoSize = ((bool)(resources.GetObject("labelBG.AutoSize")));
			this.labelBG.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelBG.Dock")));
			this.labelBG.Enabled = ((bool)(resources.GetObject("labelBG.Enabled")));
			this.labelBG.Font = ((System.Drawing.Font)(resources.GetObject("labelBG.Font")));
			this.labelBG.Image = ((System.Drawing.Image)(resources.GetObject("labelBG.Image")));
			this.labelBG.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelBG.ImageAlign")));
			this.labelBG.ImageIndex = ((int)(resources.GetObject("labelBG.ImageIndex")));
			this.labelBG.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelBG.ImeMode")));
			this.labelBG.Location = ((System.Drawing.Point)(resources.GetObject("labelBG.Location")));
			this.labelBG.Name = "labelBG";
			this.labelBG.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelBG.RightToLeft")));
			this.labelBG.Size = ((System.Drawing.Size)(resources.GetObject("labelBG.Size")));
			this.labelBG.TabIndex = ((int)(resources.GetObject("labelBG.TabIndex")));
			this.labelBG.Text = resources.GetString("labelBG.Text");
			this.labelBG.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelBG.TextAlign")));
			this.labelBG.Visible = ((bool)(resources.GetObject("labelBG.Visible")));
			// 
			// ctrl_borderWidth
			// 
			this.ctrl_borderWidth.AccessibleDescription = resources.GetString("ctrl_borderWidth.AccessibleDescription");
			this.ctrl_borderWidth.AccessibleName = resources.GetString("ctrl_borderWidth.AccessibleName");
			this.ctrl_borderWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_borderWidth.Anchor")));
			this.ctrl_borderWidth.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_borderWidth.Dock")));
			this.ctrl_borderWidth.Enabled = ((bool)(resources.GetObject("ctrl_borderWidth.Enabled")));
			this.ctrl_borderWidth.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_borderWidth.Font")));
			this.ctrl_borderWidth.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_borderWidth.ImeMode")));
			this.ctrl_borderWidth.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_borderWidth.Location")));
			this.ctrl_borderWidth.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
			this.ctrl_borderWidth.Name = "ctrl_borderWidth";
			this.ctrl_borderWidth.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_borderWidth.RightToLeft")));
			this.ctrl_borderWidth.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_borderWidth.Size")));
			this.ctrl_borderWidth.TabIndex = ((int)(resources.GetObject("ctrl_borderWidth.TabIndex")));
			this.ctrl_borderWidth.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("ctrl_borderWidth.TextAlign")));
			this.ctrl_borderWidth.ThousandsSeparator = ((bool)(resources.GetObject("ctrl_borderWidth.ThousandsSeparator")));
			this.ctrl_borderWidth.UpDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("ctrl_borderWidth.UpDownAlign")));
			this.ctrl_borderWidth.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.ctrl_borderWidth.Visible = ((bool)(resources.GetObject("ctrl_borderWidth.Visible")));
			this.ctrl_borderWidth.ValueChanged += new System.EventHandler(this.OnActionBorderWidth_ValueChanged);
			// 
			// ctrl_buttonSwapColors
			// 
			this.ctrl_buttonSwapColors.AccessibleDescription = resources.GetString("ctrl_buttonSwapColors.AccessibleDescription");
			this.ctrl_buttonSwapColors.AccessibleName = resources.GetString("ctrl_buttonSwapColors.AccessibleName");
			this.ctrl_buttonSwapColors.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_buttonSwapColors.Anchor")));
			this.ctrl_buttonSwapColors.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_buttonSwapColors.BackgroundImage")));
			this.ctrl_buttonSwapColors.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_buttonSwapColors.Dock")));
			this.ctrl_buttonSwapColors.Enabled = ((bool)(resources.GetObject("ctrl_buttonSwapColors.Enabled")));
			this.ctrl_buttonSwapColors.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("ctrl_buttonSwapColors.FlatStyle")));
			this.ctrl_buttonSwapColors.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_buttonSwapColors.Font")));
			this.ctrl_buttonSwapColors.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_buttonSwapColors.Image")));
			this.ctrl_buttonSwapColors.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_buttonSwapColors.ImageAlign")));
			this.ctrl_buttonSwapColors.ImageIndex = ((int)(resources.GetObject("ctrl_buttonSwapColors.ImageIndex")));
			this.ctrl_buttonSwapColors.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_buttonSwapColors.ImeMode")));
			this.ctrl_buttonSwapColors.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_buttonSwapColors.Location")));
			this.ctrl_buttonSwapColors.Name = "ctrl_buttonSwapColors";
			this.ctrl_buttonSwapColors.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_buttonSwapColors.RightToLeft")));
			this.ctrl_buttonSwapColors.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_buttonSwapColors.Size")));
			this.ctrl_buttonSwapColors.TabIndex = ((int)(resources.GetObject("ctrl_buttonSwapColors.TabIndex")));
			this.ctrl_buttonSwapColors.Text = resources.GetString("ctrl_buttonSwapColors.Text");
			this.ctrl_buttonSwapColors.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_buttonSwapColors.TextAlign")));
			this.ctrl_buttonSwapColors.Visible = ((bool)(resources.GetObject("ctrl_buttonSwapColors.Visible")));
			this.ctrl_buttonSwapColors.Click += new System.EventHandler(this.OnActionButtonSwapColors_Click);
			// 
			// label1
			// 
			this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
			this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
			this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
			this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
			this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
			this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
			this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
			this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
			this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
			this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.label1.Name = "label1";
			this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
			this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// ctrl_ColorFG
			// 
			this.ctrl_ColorFG.AccessibleDescription = resources.GetString("ctrl_ColorFG.AccessibleDescription");
			this.ctrl_ColorFG.AccessibleName = resources.GetString("ctrl_ColorFG.AccessibleName");
			this.ctrl_ColorFG.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_ColorFG.Anchor")));
			this.ctrl_ColorFG.Automatic = "";
			this.ctrl_ColorFG.BackColor = System.Drawing.SystemColors.Control;
			this.ctrl_ColorFG.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_ColorFG.BackgroundImage")));
			this.ctrl_ColorFG.Color = System.Drawing.Color.Black;
			this.ctrl_ColorFG.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_ColorFG.Dock")));
			this.ctrl_ColorFG.Enabled = ((bool)(resources.GetObject("ctrl_ColorFG.Enabled")));
			this.ctrl_ColorFG.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("ctrl_ColorFG.FlatStyle")));
			this.ctrl_ColorFG.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_ColorFG.Font")));
			this.ctrl_ColorFG.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_ColorFG.Image")));
			this.ctrl_ColorFG.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_ColorFG.ImageAlign")));
			this.ctrl_ColorFG.ImageIndex = ((int)(resources.GetObject("ctrl_ColorFG.ImageIndex")));
			this.ctrl_ColorFG.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_ColorFG.ImeMode")));
			this.ctrl_ColorFG.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_ColorFG.Location")));
			this.ctrl_ColorFG.MoreColors = resources.GetString("ctrl_ColorFG.MoreColors");
			this.ctrl_ColorFG.Name = "ctrl_ColorFG";
			this.ctrl_ColorFG.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_ColorFG.RightToLeft")));
			this.ctrl_ColorFG.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_ColorFG.Size")));
			this.ctrl_ColorFG.TabIndex = ((int)(resources.GetObject("ctrl_ColorFG.TabIndex")));
			this.ctrl_ColorFG.TabStop = false;
			this.ctrl_ColorFG.Text = resources.GetString("ctrl_ColorFG.Text");
			this.ctrl_ColorFG.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_ColorFG.TextAlign")));
			this.ctrl_ColorFG.Visible = ((bool)(resources.GetObject("ctrl_ColorFG.Visible")));
			this.ctrl_ColorFG.Changed += new System.EventHandler(this.OnActionPanelFG_Click);
			// 
			// ctrl_ColorBG
			// 
			this.ctrl_ColorBG.AccessibleDescription = resources.GetString("ctrl_ColorBG.AccessibleDescription");
			this.ctrl_ColorBG.AccessibleName = resources.GetString("ctrl_ColorBG.AccessibleName");
			this.ctrl_ColorBG.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ctrl_ColorBG.Anchor")));
			this.ctrl_ColorBG.Automatic = "";
			this.ctrl_ColorBG.BackColor = System.Drawing.SystemColors.Control;
			this.ctrl_ColorBG.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctrl_ColorBG.BackgroundImage")));
			this.ctrl_ColorBG.Color = System.Drawing.Color.White;
			this.ctrl_ColorBG.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ctrl_ColorBG.Dock")));
			this.ctrl_ColorBG.Enabled = ((bool)(resources.GetObject("ctrl_ColorBG.Enabled")));
			this.ctrl_ColorBG.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("ctrl_ColorBG.FlatStyle")));
			this.ctrl_ColorBG.Font = ((System.Drawing.Font)(resources.GetObject("ctrl_ColorBG.Font")));
			this.ctrl_ColorBG.Image = ((System.Drawing.Image)(resources.GetObject("ctrl_ColorBG.Image")));
			this.ctrl_ColorBG.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_ColorBG.ImageAlign")));
			this.ctrl_ColorBG.ImageIndex = ((int)(resources.GetObject("ctrl_ColorBG.ImageIndex")));
			this.ctrl_ColorBG.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ctrl_ColorBG.ImeMode")));
			this.ctrl_ColorBG.Location = ((System.Drawing.Point)(resources.GetObject("ctrl_ColorBG.Location")));
			this.ctrl_ColorBG.MoreColors = resources.GetString("ctrl_ColorBG.MoreColors");
			this.ctrl_ColorBG.Name = "ctrl_ColorBG";
			this.ctrl_ColorBG.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ctrl_ColorBG.RightToLeft")));
			this.ctrl_ColorBG.Size = ((System.Drawing.Size)(resources.GetObject("ctrl_ColorBG.Size")));
			this.ctrl_ColorBG.TabIndex = ((int)(resources.GetObject("ctrl_ColorBG.TabIndex")));
			this.ctrl_ColorBG.TabStop = false;
			this.ctrl_ColorBG.Text = resources.GetString("ctrl_ColorBG.Text");
			this.ctrl_ColorBG.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ctrl_ColorBG.TextAlign")));
			this.ctrl_ColorBG.Visible = ((bool)(resources.GetObject("ctrl_ColorBG.Visible")));
			this.ctrl_ColorBG.Changed += new System.EventHandler(this.OnActionPanelBG_Click);
			// 
			// TPageColorControl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.ctrl_ColorBG);
			this.Controls.Add(this.ctrl_ColorFG);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ctrl_buttonSwapColors);
			this.Controls.Add(this.ctrl_borderWidth);
			this.Controls.Add(this.labelBG);
			this.Controls.Add(this.labelFG);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "TPageColorControl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			((System.ComponentModel.ISupportInitialize)(this.ctrl_borderWidth)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
