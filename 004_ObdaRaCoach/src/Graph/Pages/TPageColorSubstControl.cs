/*
 * Shows a symbol's image and lets the user edit the colour substitution of a GraphItemSymbol.
 * GetProperty loads the symbol's image into the picture box and passes the item's substitution to
 * dataHandler. The handler registered there keeps the value in initialColorSubst and hands it to
 * the ColorSubstitutionControl once the window handle exists; if the handle does not exist yet,
 * OnLoad does this instead. SetProperty writes the edited substitution back only if it was shown
 * and has since been changed.
 */
using System;
using System.Text;
using ObdaRa.Shared.Controls;
using System.Drawing;
using System.Windows.Forms;
using ObdaRa.Coach.Utils;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Rendering;
using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Graph.KontextMenu.PageControls;

namespace ObdaRa.Coach.Graph.Pages
{
	public class TPageColorSubstControl : TPageControl
	{
		private enum Props { ColorSubstitution }

		private ColorSubstitution	initialColorSubst;
		private bool				isColorSubstShown;

		private Symbol				referenceSymbol;

		private PictureBoxEx pictureBoxSymbol;
		private ColorSubstitutionControl colorSubstitutionControl;

		public TPageColorSubstControl()
		{
			InitializeComponent();

			Init();
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TPageColorSubstControl));
			this.pictureBoxSymbol = new ObdaRa.Shared.Controls.PictureBoxEx();
			this.colorSubstitutionControl = new ObdaRa.Coach.Controls.ColorSubstitutionControl();
			this.SuspendLayout();

			//
			// pictureBoxSymbol
			//
			this.pictureBoxSymbol.AccessibleDescription = resources.GetString("pictureBoxSymbol.AccessibleDescription");
			this.pictureBoxSymbol.AccessibleName = resources.GetString("pictureBoxSymbol.AccessibleName");
			this.pictureBoxSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pictureBoxSymbol.Anchor")));
			this.pictureBoxSymbol.Angle = 0;
			this.pictureBoxSymbol.AutoScroll = ((bool)(resources.GetObject("pictureBoxSymbol.AutoScroll")));
			this.pictureBoxSymbol.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pictureBoxSymbol.AutoScrollMargin")));
			this.pictureBoxSymbol.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pictureBoxSymbol.AutoScrollMinSize")));
			this.pictureBoxSymbol.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxSymbol.BackgroundImage")));
			this.pictureBoxSymbol.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBoxSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pictureBoxSymbol.Dock")));
			this.pictureBoxSymbol.Enabled = ((bool)(resources.GetObject("pictureBoxSymbol.Enabled")));
			this.pictureBoxSymbol.Font = ((System.Drawing.Font)(resources.GetObject("pictureBoxSymbol.Font")));
			this.pictureBoxSymbol.Image = null;
			this.pictureBoxSymbol.ImageAttributes = null;
			this.pictureBoxSymbol.ImageSize = new System.Drawing.Size(0, 0);
			this.pictureBoxSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pictureBoxSymbol.ImeMode")));
			this.pictureBoxSymbol.Location = ((System.Drawing.Point)(resources.GetObject("pictureBoxSymbol.Location")));
			this.pictureBoxSymbol.Name = "pictureBoxSymbol";
			this.pictureBoxSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pictureBoxSymbol.RightToLeft")));
			this.pictureBoxSymbol.Size = ((System.Drawing.Size)(resources.GetObject("pictureBoxSymbol.Size")));
			this.pictureBoxSymbol.TabIndex = ((int)(resources.GetObject("pictureBoxSymbol.TabIndex")));
			this.pictureBoxSymbol.Text = resources.GetString("pictureBoxSymbol.Text");
			this.pictureBoxSymbol.Visible = ((bool)(resources.GetObject("pictureBoxSymbol.Visible")));
			//
			// colorSubstitutionControl
			//
			this.colorSubstitutionControl.AccessibleDescription = resources.GetString("colorSubstitutionControl.AccessibleDescription");
			this.colorSubstitutionControl.AccessibleName = resources.GetString("colorSubstitutionControl.AccessibleName");
			this.colorSubstitutionControl.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("colorSubstitutionControl.Anchor")));
			this.colorSubstitutionControl.AutoScroll = ((bool)(resources.GetObject("colorSubstitutionControl.AutoScroll")));
			this.colorSubstitutionControl.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("colorSubstitutionControl.AutoScrollMargin")));
			this.colorSubstitutionControl.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("colorSubstitutionControl.AutoScrollMinSize")));
			this.colorSubstitutionControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("colorSubstitutionControl.BackgroundImage")));
			this.colorSubstitutionControl.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("colorSubstitutionControl.Dock")));
			this.colorSubstitutionControl.Enabled = ((bool)(resources.GetObject("colorSubstitutionControl.Enabled")));
			this.colorSubstitutionControl.Font = ((System.Drawing.Font)(resources.GetObject("colorSubstitutionControl.Font")));
			this.colorSubstitutionControl.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("colorSubstitutionControl.ImeMode")));
			this.colorSubstitutionControl.Location = ((System.Drawing.Point)(resources.GetObject("colorSubstitutionControl.Location")));
			this.colorSubstitutionControl.Name = "colorSubstitutionControl";
			this.colorSubstitutionControl.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("colorSubstitutionControl.RightToLeft")));
			this.colorSubstitutionControl.Size = ((System.Drawing.Size)(resources.GetObject("colorSubstitutionControl.Size")));
			this.colorSubstitutionControl.TabIndex = ((int)(resources.GetObject("colorSubstitutionControl.TabIndex")));
			this.colorSubstitutionControl.Visible = ((bool)(resources.GetObject("colorSubstitutionControl.Visible")));
			this.colorSubstitutionControl.Modified += new EventHandler(colorSubstitutionControl_Modified);
			//
			// TPageColorSubstControl
			//
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.colorSubstitutionControl);
			this.Controls.Add(this.pictureBoxSymbol);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "TPageColorSubstControl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);
		}

		private void Init()
		{
			// The substitution control gets the preview box that GetProperty later fills, and
			// GetProperty tells it through ImageChanged when the image is replaced.
			colorSubstitutionControl.PictureBox = pictureBoxSymbol;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The busy object is disposed in finally, so it is released even if showing the
			// substitution throws.
			BusyClass busy = new BusyClass();
			try
			{
				InitialShowColorSubst();
			}
			finally
			{
				busy.Dispose();
			}
		}

		public override bool SetProperty(GraphItem  item)
		{
			// A non-symbol item, a substitution that was never shown, or an untouched page leaves
			// the item unchanged, and true is still returned.
			if( (item is GraphItemSymbol) && isColorSubstShown && Modified)
			{
				ColorSubstitution colorSubst = colorSubstitutionControl.GetColorSubstitution(true);
				((GraphItemSymbol) item).SetSymColorSubstitution( colorSubst);
			}
			return true;
		}

		public override bool GetProperty(GraphItem item)
		{
			if( !( item is GraphItemSymbol))
			{
				return false;
			}

			GraphItemSymbol itemSymbol = (GraphItemSymbol) item;
			Symbol symbol = itemSymbol.Symbol;
			if(symbol!=null)
			{
				// The image is fetched again only when a different symbol object arrives, so
				// showing the same symbol twice does not reload the preview.
				if(symbol!=referenceSymbol)
				{
					pictureBoxSymbol.Image = symbol.GetImage();
					colorSubstitutionControl.ImageChanged();
					referenceSymbol = symbol;
				}
			}

			dataHandler.InitValue(Props.ColorSubstitution, itemSymbol.SymColorSubstitution);

			InitListeners();
			dataHandler.CallWithoutNotify();

			// This is cleared after the values are loaded, so each item starts unmodified and only
			// later edits reach SetProperty.
			Modified = false;
			return true;
		}

		private void InitListeners()
		{
			if (!initalizedUIUpdateHandler)
			{
				dataHandler.AddHandler(Props.ColorSubstitution, new MultiHandlerItem.ValueHandler(OnUpdateColorSubstitution));
				initalizedUIUpdateHandler = true;
			}
		}

		private void OnUpdateColorSubstitution(MultiHandlerItem data)
		{
			if (data == null)
			{
				return;
			}
			// Clearing the flag lets InitialShowColorSubst push the new value; a mixed value is
			// passed on as null.
			isColorSubstShown = false;
			if (data.IsMixed())
			{
				initialColorSubst = null;
			}
			else
			{
				initialColorSubst = data.GetValue() as ColorSubstitution;
			}
			// Without a handle the value waits in initialColorSubst until OnLoad shows it.
			if (IsHandleCreated)
			{
				InitialShowColorSubst();
			}
		}

		private void InitialShowColorSubst()
		{
			if( !isColorSubstShown)
			{
				isColorSubstShown = true;
				colorSubstitutionControl.SetColorSubstitution( initialColorSubst);
			}
		}

		private void colorSubstitutionControl_Modified(object sender, EventArgs e)
		{
			SetModified();
		}
	}
}
