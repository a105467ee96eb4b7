/*
 * Draws a combo-box-like control with its own painting. In a borderless top-most form shown
 * beneath it, it hosts whatever control a derived class returns from GetDropDownCtrl. InitDropDown
 * builds that popup lazily on the first opening: a bordered panel holds the derived control, an
 * optional status bar of link-label verbs and a size grip, and the same form is then shown and
 * hidden for every later opening. Opening goes through ShowDropDown, and every way of closing goes
 * through CloseUp, which asks CanDropDownClose, lets the selection be cancelled, then calls the
 * virtual hooks and raises SelectionChangeCommitted. The user's resizing is kept in
 * dropDownWidth/dropDownHeight and written to the ISettings store as "width;height" on close, to
 * be read back when the popup is first built.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using ObdaRa.Shared.Tools.Options;
using System.Windows.Forms.VisualStyles;

namespace ObdaRa.Shared.Controls
{
    internal class ComboBoxCustomDropDown : UserControl
	{
		/// <summary>
		/// Protected, so only a derived class that supplies the inner control is created. UserPaint
		/// with AllPaintingInWmPaint and DoubleBuffer routes all drawing through OnPaint.
		/// ResizeRedraw repaints everything on resize, since the button and item areas are computed
		/// from the current size.
		/// </summary>
		protected ComboBoxCustomDropDown()
		{
			InitializeComponent();

			SetStyle(
				ControlStyles.UserPaint |
				ControlStyles.ResizeRedraw |
				ControlStyles.FixedHeight |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer,
				true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// The popup form is a separate top-level window, not in this control's Controls
				// collection, so it is disposed here; disposing it takes its panel, grip, status
				// bar and the derived control with it.
				if (formDropDown != null)
				{
					formDropDown.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComboBoxCustomDropDown));
			this.SuspendLayout();
			// 
			// ComboBoxCustomDropDown
			// 
			this.Name = "ComboBoxCustomDropDown";
            resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}

		private void InitDropDown()
		{
			// Runs only once: the form, panel, status bar and grip built here are reused for every
			// later opening, so verbs added or removed afterwards are not reflected in the popup.
			if (formDropDown != null)
			{
				// done - nothing to do
				return;
			}

			// Get dimensions of dropped-down window.
			Size size = this.GetMRUDropDownSize();
			// A stored size replaces any DropDownWidth/DropDownHeight set before the first opening.
			// A part that is 0, because nothing is stored or it cannot be read, leaves the set
			// value in place.
			if (size.Width > 0)
			{
				this.dropDownWidth = size.Width;
			}
			if (size.Height > 0)
			{
				this.dropDownHeight = size.Height;
			}

			// Ask the owner to create the inner dialog.
			this.ctrlDropDown = GetDropDownCtrl();

			// Create the outer dropped-down dialog.
			this.formDropDown = new Form();
			this.formDropDown.SuspendLayout();
			this.formDropDown.FormBorderStyle = FormBorderStyle.None;
			this.formDropDown.StartPosition = FormStartPosition.Manual;
			// The starting size is the control's width by 120; every child below is placed against
			// this size with anchors, and ShowDropDown later resizes the form so the anchored
			// children stretch with it.
			this.formDropDown.Size = new Size(this.Width, defDropDownHeight);
			this.formDropDown.ShowInTaskbar = false;
			this.formDropDown.TopMost = true;
			this.formDropDown.BackColor = SystemColors.Control;
			// Add handler to remove dropped-down dialog when it is deactivated.
			this.formDropDown.Deactivate += new EventHandler(this.OnDropDownDeactivate);
			// Add handler to record the user resizing the dropped-down dialog.
			this.formDropDown.SizeChanged += new EventHandler(this.OnDropDownSizeChanged);

			// Create a panel which acts as a fixed border around the dropped-down dialog.
			this.panelDropDown = new Panel();
			this.panelDropDown.SuspendLayout();
			this.panelDropDown.BorderStyle = BorderStyle.FixedSingle;
			this.panelDropDown.BackColor = SystemColors.Control;
			this.panelDropDown.Size = this.formDropDown.Size;
			this.panelDropDown.Anchor =
				AnchorStyles.Top |
				AnchorStyles.Bottom |
				AnchorStyles.Left |
				AnchorStyles.Right;

			// Create an optional status bar, canned or customized by the owner.
			Size szSizeGrip = new Size(20, 20);
			// The grip starts at 20x20 and shares the bottom row with the status bar. A bar
			// shorter than 20 is raised to 20, and a taller one makes the grip that tall: a
			// 25-pixel bar gives a 20x25 grip and a bar as wide as the panel minus 20, placed 25
			// pixels above the panel bottom.
			this.ctrlStatusBar = GetDropDownStatusCtrl();
			if (this.ctrlStatusBar != null)
			{
				this.ctrlStatusBar.SuspendLayout();
				this.ctrlStatusBar.Width = this.panelDropDown.Width - szSizeGrip.Width;
				if (this.ctrlStatusBar.Height < szSizeGrip.Height)
				{
					this.ctrlStatusBar.Height = szSizeGrip.Height;
				}
				else
				{
					szSizeGrip.Height = this.ctrlStatusBar.Height;
				}
				this.ctrlStatusBar.Location = new Point(this.panelDropDown.Left, this.panelDropDown.Bottom - szSizeGrip.Height);
				this.ctrlStatusBar.Anchor =
					AnchorStyles.Bottom |
					AnchorStyles.Left |
					AnchorStyles.Right;
			}

			// Create a sizegrip, which is a label than can resize its parent as the mouse is dragged.
			this.labelSizeGrip = new LabelSizeGrip(this);
			this.labelSizeGrip.SuspendLayout();
			this.labelSizeGrip.Size = szSizeGrip;
			// Subtracting the grip size from the panel's bottom-right corner puts the grip flush
			// in that corner; with a 150x120 panel and a 20x20 grip it sits at (130, 100).
			this.labelSizeGrip.Location = new Point(this.panelDropDown.Right, this.panelDropDown.Bottom) - szSizeGrip;
			this.labelSizeGrip.Anchor =
				AnchorStyles.Bottom |
				AnchorStyles.Right;

			// Move the owner's control into the panel.
			this.ctrlDropDown.SuspendLayout();
			this.ctrlDropDown.Location = new Point(0, 0);
			// The derived control fills the panel above the grip row; with a 150x120 panel and a
			// 20-pixel grip it is 150x100. Its size, not the form's, is what OnDropDownSizeChanged
			// records.
			this.ctrlDropDown.Size = new Size(this.panelDropDown.Width, this.panelDropDown.Height - this.labelSizeGrip.Height);
			this.ctrlDropDown.Anchor =
				AnchorStyles.Top |
				AnchorStyles.Bottom |
				AnchorStyles.Left |
				AnchorStyles.Right;
			// Keys pressed while focus is inside the popup go through the same HandleKeyEvent as
			// keys on the combo itself, so Escape and Enter close the popup from there too.
			this.ctrlDropDown.KeyDown += new KeyEventHandler(this.DropDownCtrlKeyDown);

			this.panelDropDown.Controls.AddRange(new Control[] { ctrlDropDown, labelSizeGrip });
			if (this.ctrlStatusBar != null)
			{
				this.panelDropDown.Controls.Add(this.ctrlStatusBar);
			}
			this.formDropDown.Controls.Add(this.panelDropDown);

			this.panelDropDown.ResumeLayout();
			this.labelSizeGrip.ResumeLayout();
			this.ctrlDropDown.ResumeLayout();
			if (this.ctrlStatusBar != null)
			{
				this.ctrlStatusBar.ResumeLayout();
			}
			this.formDropDown.ResumeLayout();
		}

		/// <summary>
		/// Called by the base class to create the dropped-down dialog.
		/// It must be overridden by a derived class to perform creation and setup
		/// of the dialog, and to return it to the base class.
		/// </summary>
		protected virtual Control GetDropDownCtrl()
		{
			// Outside the designer the base version throws, so every derived class used at run
			// time overrides it; the designer gets a plain placeholder control instead.
			if (!this.DesignMode)
			{
				throw new NotSupportedException("GetDropDownCtrl must be overridden by a derived class.");
			}
			// Return a dummy control while in design mode.
			return new Control();
		}

		/// <summary>
		/// Called by the base class to create a status bar dialog.
		/// The default implementation returns a canned status bar,
		/// if the "verb" features have been used in the call to AddVerb.
		/// Alternatively, a derived class may provide its own status
		/// bar by overriding this function.
		/// </summary>
		protected virtual Control GetDropDownStatusCtrl()
		{
			// With no verbs there is no status bar, and the grip sits alone in the bottom row.
			// Once the panel is built it is returned as is on later calls.
			if (this.verbList == null || this.verbList.Count == 0)
			{
				return null;
			}
			if( this.ctrlStatusBar != null ) // cached previously
			{
				return this.ctrlStatusBar;
			}
			// Create a status bar to hold each verb in turn.
			this.ctrlStatusBar = new Panel();
			this.ctrlStatusBar.SuspendLayout();
			this.ctrlStatusBar.Size = new Size(0, 0);
			// Verbs are laid out left to right, starting 4 pixels in and 2 down, and each label is
			// its measured text width plus 8. Texts measuring 40 and 30 pixels give labels at x=4
			// (48 wide) and x=52 (38 wide).
			int x = 4;
			foreach (VerbInfo info in this.verbList)
			{
				// Add a link label holding the verb text.
				LinkLabel labelVerb = info.CreateLinkLabel();
				labelVerb.SuspendLayout();
				// Position it by sizing it first to the minimum size necessary to hold the text,
				// and then stacking it horizontally with its neighbors.
				labelVerb.Location = new Point(x, 2);
				// MeasureString needs a Graphics tied to the label; the using block releases it
				// right after measuring.
				using (Graphics g = labelVerb.CreateGraphics())
				{
					labelVerb.Size = g.MeasureString(labelVerb.Text, labelVerb.Font).ToSize();
				}
				labelVerb.Width += 8;
				x += labelVerb.Width;
				this.ctrlStatusBar.Controls.Add(labelVerb);
				labelVerb.ResumeLayout();
			}
			this.ctrlStatusBar.ResumeLayout();
			return this.ctrlStatusBar;
		}

		/// <summary>
		/// Pairs a verb's display text with its click handler and the owning combo box. The handler
		/// receives the combo box as sender and EventArgs.Empty, whether the link label is clicked
		/// or PerformVerb is called by index.
		/// </summary>
		class VerbInfo
		{
			private string name;
			private ComboBoxCustomDropDown comboBox;
			private EventHandler verbClickHandler;

			public VerbInfo(string name, ComboBoxCustomDropDown comboOuter, EventHandler clickHandler)
			{
				this.name = name;
				this.comboBox = comboOuter;
				this.verbClickHandler = clickHandler;
			}

			public LinkLabel CreateLinkLabel()
			{
				LinkLabel labelVerb = new LinkLabel();
				labelVerb.Text = name;
				// Each call makes a new label subscribed to this verb; GetDropDownStatusCtrl calls
				// it once per verb when the status bar is first built.
				labelVerb.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkLabelLinkClicked);
				return labelVerb;
			}

			public bool IsHandler(EventHandler clickHandler)
			{
				// Uses delegate equality, so a new EventHandler made from the same method on the
				// same object also matches.
				return this.verbClickHandler == clickHandler;
			}

			public void PerformVerb()
			{
				this.verbClickHandler(this.comboBox, EventArgs.Empty);
			}

			void LinkLabelLinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
			{
				PerformVerb();
			}
		}

		#region Public methods
		/// <summary>
		/// Set a persistent options storage interface.
		/// This is used to remember things such as the user's preferred drop-down size.
		/// </summary>
		public ISettings Settings
		{
			set
			{
				// Without a store, or with an empty SettingNameDropDownSize, the popup size is
				// neither read nor saved.
				this.settings = value;
			}
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Set the name for the persistent setting identifying the preferred drop-down size.
		/// </summary>
		[Browsable(true)]
		[DefaultValue("DropDownSize")]
		public string SettingNameDropDownSize
		{
			get
			{
				return this.settingNameDropDownSize;
			}
			set
			{
				// Null becomes an empty name. An empty name turns persistence off, since
				// GetMRUDropDownSize and SaveMRUDropDownSize both require a non-empty name.
				if (value == null)
				{
					this.settingNameDropDownSize = String.Empty;
				}
				else
				{
					this.settingNameDropDownSize = value;
				}
			}
		}

		[Browsable(true)]
		[Category("Strings")]
		[Localizable(true)]
		public string LabelTextClose
		{
			get
			{
				return this.labelTextClose;
			}
			set
			{
				// Null becomes empty text. The text is copied into the Close verb when
				// ShowCloseLabel is turned on, so later changes do not rename a Close verb that
				// already exists.
				if (value == null)
				{
					this.labelTextClose = String.Empty;
				}
				else
				{
					this.labelTextClose = value;
				}
			}
		}

		[Browsable(true)]
		[Category("Strings")]
		[Localizable(true)]
		public string CueBanner
		{
			get
			{
				return this.cueBanner;
			}
			set
			{
				string text = value;
				if (value == null)
				{
					text = String.Empty;
				}
				// Compares after mapping null to empty, so setting null over an empty banner does
				// nothing. The repaint is skipped before the handle exists.
				if ( text != this.cueBanner )
				{
					this.cueBanner = text;
					if (this.IsHandleCreated)
					{
						this.InvalidateControl();
					}
				}
			}
		}

		/// <summary>
		/// Append a verb name/label, and an associated click handler, to the
		/// initial status bar displayed by the dropped-down dialog.
		/// </summary>
		/// <param name="name">a string containing the name of the verb</param>
		/// <param name="verbHandler">a verb click handler object; it will receive a call when its verb is selected</param>
		/// <returns>the zero-based index of the added verb</returns>
		public int AddVerb(string name, EventHandler verbHandler)
		{
			// The returned index is the list position at this moment. Turning ShowCloseLabel on
			// later inserts Close at position 0 and shifts every such index by one, which matters
			// for PerformVerb(int).
			if (this.verbList == null)
			{
				this.verbList = new ArrayList();
			}
			return this.verbList.Add(new VerbInfo(name, this, verbHandler));
		}

		int FindVerbIndex(EventHandler verbHandler)
		{
			// Returns -1 when there is no list, no handler or no match, so callers check for a
			// non-negative index before removing.
			if (this.verbList == null || verbHandler == null)
			{
				return -1;
			}
			for (int i = 0; i < this.verbList.Count; i++)
			{
				VerbInfo info = (VerbInfo)this.verbList[i];
				if (info.IsHandler(verbHandler))
				{
					return i;
				}
			}
			return -1;
		}

		protected void PerformVerb(int verbIndex)
		{
			// Does no range check: the index has to be a valid list position, counting a Close
			// verb at 0 if one was inserted.
			VerbInfo info = (VerbInfo)this.verbList[verbIndex];
			info.PerformVerb();
		}

		/// <summary>
		/// Add (or remove) a verb named "Close", which dismisses the dropped-down dialog
		/// when it is selected.  On some platforms, or in some operating modes, the close
		/// button doesn't work or is not visible.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(false)]
		public bool ShowCloseLabel
		{
			get
			{
				// The stored handler doubles as the on/off flag. Turning the label on twice adds
				// only one Close verb, and turning it off removes exactly the one that was added.
				return this.ehVerbCloseClicked != null;
			}
			set
			{
				if( value ) // true
				{
					if (this.ehVerbCloseClicked == null)
					{
						this.ehVerbCloseClicked = new EventHandler(this.VerbCloseClicked);
						if (this.verbList == null)
						{
							this.verbList = new ArrayList();
						}
						// Insert the "Close" verb info at the beginning of the list to make it
						// appear as the left-most verb in the status bar.
						this.verbList.Insert(0, new VerbInfo(this.LabelTextClose, this, this.ehVerbCloseClicked));
					}
				}
				else // false
				{
					if (this.ehVerbCloseClicked != null)
					{
						int i = FindVerbIndex(this.ehVerbCloseClicked);
						if (i >= 0)
						{
							this.verbList.RemoveAt(i);
						}
						this.ehVerbCloseClicked = null;
					}
				}
			}
		}

		void VerbCloseClicked(Object sender, EventArgs e)
		{
			// Tries to close with a commit first; if CanDropDownClose refuses that, it tries again
			// as a cancel. The popup stays open only if the derived class refuses both.
			if (!this.CloseUp(true))
			{
				this.CloseUp(false);
			}
		}

		/// <summary>
		/// Set the initial height of the drop-down.  The user can resize the
		/// drop-down, and the last used size will be preferred.  Setting this property
		/// resets the record of the last used size.
		/// If this property is not set, the drop-down will size itself to the preferred
		/// height of the inner list.
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(defDropDownHeight)]
		public int DropDownHeight
		{
			get
			{
				return this.dropDownHeight;
			}
			set
			{
				// A value of 0 or less means "use the clamped preferred height" in
				// GetCurrentDropDownHeight. The same field is overwritten by the user's resizing
				// and by InitDropDown's stored size.
				this.dropDownHeight = value;
			}
		}

		/// <summary>
		/// Set the initial width of the drop-down.  The user can resize the
		/// drop-down, and the last used size will be preferred.
		/// If this property is not set, the drop-down will size itself to the preferred
		/// width of the inner list.
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(0)]
		public int DropDownWidth
		{
			get
			{
				return this.dropDownWidth;
			}
			set
			{
				// A value of 0 or less means "use the preferred width". Any width is still raised
				// to at least the control's own width when the popup opens.
				this.dropDownWidth = value;
			}
		}

		Size GetMRUDropDownSize()
		{
			Size size = new Size(0,0);
			// Expects two integers joined by ';', the format SaveMRUDropDownSize writes, so
			// "300;200" gives 300x200. Any other number of parts leaves 0x0. A parse failure is
			// swallowed: if only the height fails, the parsed width is kept and the height stays
			// 0.
			if (this.settings != null && this.settingNameDropDownSize.Length != 0)
			{
				try
				{
					string[] size_words = this.settings[this.settingNameDropDownSize, String.Empty].ToString().Split(';');
					if (size_words.Length == 2)
					{
						size.Width = int.Parse(size_words[0]);
						size.Height = int.Parse(size_words[1]);
					}
				}
				catch ( System.Exception )
				{
				}
			}
			return size;
		}

		void SaveMRUDropDownSize()
		{
			if (this.settings != null && this.settingNameDropDownSize.Length != 0)
			{
				// Writes, for example, "300;200" from the current fields. The flag is cleared even
				// without a store, so the same size is not written again on the next close.
				this.settings[this.settingNameDropDownSize] = String.Format("{0:D};{1:D}", this.dropDownWidth, this.dropDownHeight);
			}
			this.dropDownSizeChanged = false;
		}

		int GetCurrentDropDownHeight()
		{
			int height;
			// An explicit or remembered height is used as is. Only the preferred height is
			// clamped: a preferred 30 becomes 60, and a preferred 800 becomes 500.
			if (this.dropDownHeight > 0)
			{
				height = this.dropDownHeight;
			}
			else
			{
				height = this.GetPreferredDropDownHeight();
				// Check boundaries.
				if (height < defMinPreferredDropDownHeight)
				{
					height = defMinPreferredDropDownHeight;
				}
				if (height > defMaxPreferredDropDownHeight)
				{
					height = defMaxPreferredDropDownHeight;
				}
			}
			return height;
		}

		/// <summary>
		/// Called by the base class to query for the preferred height of the dropped-down dialog.
		/// It must be overridden by a derived class to return the preferred height for its inner dialog.
		/// If the property DropDownHeight is set, this function will not be called.  Normally, the
		/// derived class doesn't override this function and leaves the DropDownHeight property unset.
		/// </summary>
		protected virtual int GetPreferredDropDownHeight()
		{
			return 0;
		}

		int GetCurrentDropDownWidth()
		{
			int width = this.dropDownWidth;
			// Only the preferred width is capped at 500, with no lower bound of its own. The final
			// check then raises any result to the control's width, so the base preferred width of
			// 0 on a 150-pixel control gives 150.
			if (width <= 0)
			{
				width = this.GetPreferredDropDownWidth();
				// Check boundaries.
				if (width > defMaxPreferredDropDownWidth)
				{
					width = defMaxPreferredDropDownWidth;
				}
			}
			// Must have width at least as great as the outer control.
			if (width < this.Width)
			{
				width = this.Width;
			}
			return width;
		}

		/// <summary>
		/// Called by the base class to query for the preferred width of the dropped-down dialog.
		/// It must be overridden by a derived class to return the preferred width for its inner dialog.
		/// If the property DropDownWidth is set, this function will not be called.  Normally, the
		/// derived class doesn't override this function and leaves the DropDownWidth property unset.
		/// </summary>
		protected virtual int GetPreferredDropDownWidth()
		{
			// Unknown reason: the derived class should override this if possible!
			return 0;
		}

		void OnDropDownSizeChanged(Object sender, EventArgs e)
		{
			// ShowDropDown sets suppressSizeChanged while it positions and shows the form, so only
			// later resizes, such as dragging the grip, are recorded. The derived control's size
			// is stored rather than the form's, which leaves out the grip row; ShowDropDown adds
			// it back on the next opening.
			if (!this.suppressSizeChanged)
			{
				this.DropDownWidth = this.ctrlDropDown.Width;
				this.DropDownHeight = this.ctrlDropDown.Height;
				this.dropDownSizeChanged = true;
			}
		}

		/// <summary>
		/// Allow a derived class to increase the drop-down button width beyond the standard amount.
		/// </summary>
		protected int AdditionalButtonWidth
		{
			set
			{
				// Added to the button width in GetDropDownButtonRect, which also moves the
				// button's left edge further left by the same amount.
				this.additionalButtonWidth = value;
			}
		}

		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(FlatStyle.Standard)]
		public FlatStyle FlatStyle
		{
			get
			{
				return flatStyle;
			}
			set
			{
				// Repaints only on an actual change; through IsPainting3D the style decides
				// whether the unthemed border and button look raised.
				if (flatStyle != value)
				{
					flatStyle = value;
					this.InvalidateControl();
				}
			}
		}

		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(BorderStyle.Fixed3D)]
		public BorderStyle ComboBorderStyle
		{
			get
			{
				return comboBorderStyle;
			}
			set
			{
				if (comboBorderStyle != value)
				{
					comboBorderStyle = value;
					this.InvalidateControl();
				}
			}
		}

		int BorderWidth
		{
			get
			{
				// Border thickness used to inset the item area in GetItemRect;
				// GetDropDownButtonRect works out its own inset, which depends on visual styles as
				// well.
				if (comboBorderStyle == BorderStyle.Fixed3D)
				{
					return 2;
				}
				else if (comboBorderStyle == BorderStyle.FixedSingle)
				{
					return 1;
				}
				return 0;
			}
		}

		Rectangle GetDropDownButtonRect()
		{
			Rectangle rect = this.ClientRectangle;
			bool themed = Application.RenderWithVisualStyles;
			// Subtract out border thickness.
			int border_width = 0;
			// Themed drawing uses a 1-pixel inset for any border; unthemed drawing uses 1 for
			// FixedSingle and 2 for Fixed3D, and no border means no inset.
			if (comboBorderStyle != BorderStyle.None )
			{
				border_width = (comboBorderStyle == BorderStyle.FixedSingle || themed) ? 1 : 2;
			}
			int offset = themed ? 1 : 0;

			// Subtract out the left side of the rectangle for the editable area.
			int height = rect.Height - 2 * border_width;
			rect.Y = border_width;
			rect.Height = height;

			// Accommodate user-chosen width decorations.
			int cx = height - 1 + additionalButtonWidth;
			// The button width is the inner height minus 1 plus AdditionalButtonWidth, measured
			// back from the right edge, and themed drawing takes one more pixel off the width. On
			// a 150x21 unthemed Fixed3D control: Y 2, height 17, X 134, width 16. Themed: Y 1,
			// height 19, X 132, width 17.
			rect.X = rect.Right - cx;
			cx -= offset;
			rect.Width = cx;
			return rect;
		}
		protected Rectangle GetItemRect()
		{
			// Get client area that excludes button on the right side.

			Rectangle rect = this.ClientRectangle;
			// Reserves a square as wide as the client height for the button on the right, then
			// insets by BorderWidth; a 150x21 Fixed3D control gives an item area of 125x17 at
			// (2,2).
			rect.Width -= rect.Height;

			// Inset the border width.
			int border_width = this.BorderWidth;
			rect.Inflate(-border_width, -border_width);

			return rect;
		}

		void SetHighlighted(bool highlighted)
		{
			// Repaints only when the hover state actually changes, since every MouseEnter and
			// MouseLeave calls this.
			if (this.highlighted != highlighted)
			{
				this.highlighted = highlighted;
				this.InvalidateControl();
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Focus changes the item's highlight colors in PaintItemText and, for Popup style, the
			// 3-D look, so the whole control is repainted.
			this.InvalidateControl();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			this.InvalidateControl();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			SetHighlighted(true);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			SetHighlighted(false);
		}

		bool DroppedDown
		{
			get
			{
				return this.droppedDown;
			}
			set
			{
				// Opens or closes only on an actual change; closing goes through CloseUp as a
				// cancel, which CanDropDownClose may refuse.
				if (this.droppedDown != value)
				{
					if (value)
					{
						this.ShowDropDown();
					}
					else
					{
						this.HideDropDown();
					}
				}
			}
		}

		protected bool IsDroppedDown
		{
			get
			{
				return this.droppedDown;
			}
		}

		void ShowDropDown()
		{
			// Builds the popup on the first call only; OnBeforeDropDown runs afterwards, so a
			// derived class can already reach its inner control there.
			this.InitDropDown();

			this.OnBeforeDropDown();

			// Keeps the resizes below away from OnDropDownSizeChanged, so positioning the popup is
			// not recorded as a user resize.
			this.suppressSizeChanged = true;

			Rectangle outer_rect = this.RectangleToScreen(this.ClientRectangle);
			// The popup's top-left corner is the control's bottom-left corner on screen. Its
			// height adds the grip row to the content height, because stored and preferred heights
			// leave the grip out.
			outer_rect.Y += this.Height;
			outer_rect.Width = this.GetCurrentDropDownWidth();
			outer_rect.Height = this.GetCurrentDropDownHeight() + this.labelSizeGrip.Height;
			// Screen.GetBounds gives the full bounds of the screen holding the control, not its
			// working area.
			ClipDropDownRect(ref outer_rect, Screen.GetBounds(this));

			this.formDropDown.Location = outer_rect.Location;
			this.formDropDown.Size = outer_rect.Size;

			// Bug workaround:
			// Both the Form and the inner dialog may annoyingly resize themselves
			// to preferred sizes at various inopportune moments if this trick isn't applied.
			this.ctrlDropDown.Width = 0;
			this.formDropDown.Show();
			this.ctrlDropDown.Width = this.panelDropDown.Width;
			// Focus moves into the derived control, so its keys reach DropDownCtrlKeyDown.
			this.ctrlDropDown.Focus();

			this.suppressSizeChanged = false;
			// droppedDown is set only after the form is shown, so a CloseUp reached during Show
			// treats the popup as closed and does nothing.
			this.droppedDown = true;

			this.OnDroppedDown();
		}

		void ClipDropDownRect(ref Rectangle rect, Rectangle bounds)
		{
			// A popup that would pass the screen's right edge is cut to end there. If that makes
			// it narrower than the control, it keeps the control's width and shifts left instead.
			// With screen right 1920, left 1800 and width 300, the width becomes 120; for a
			// 150-pixel control it becomes 150 at x=1770.
			if (rect.Right > bounds.Right)
			{
				// Clear the right side to ensure we stay within the display bounds.
				rect.Width = bounds.Right - rect.Left;

				// If the rect is thinner than the combo-box itself,
				// clear the right edge first and then clear the left edge.
				if (rect.Width < this.Width)
				{
					rect.Width = this.Width;
					// Modulate x without reducing width.
					rect.X = bounds.Right - rect.Width;
				}
			}
			// The height is clipped only when the popup starts on screen and runs past the bottom:
			// top 1000, height 200 and screen bottom 1080 give a height of 80. Nothing here moves
			// the popup above the control.
			if ((rect.Bottom > bounds.Bottom) && (rect.Top < bounds.Bottom))
			{
				// Clear the bottom side to ensure we stay within the display bounds.
				// (If drop-down is above the combo, do not clip the height as that
				// wouldn't lessen the distance to the top side of the screen).
				rect.Height = bounds.Bottom - rect.Top;
			}
		}

		/// <summary>
		/// Toggle the drop-down state.  If we're hiding the drop-down,
		/// a selection notification may be passed.
		/// </summary>
		/// <param name="selected">If true, toggling off the drop-down implies item selection made.  Otherwise, the selection is canceled.</param>
		/// <returns>false if the request was denied, true otherwise</returns>
		bool ToggleDropDown(bool selected)
		{
			// When open, this closes the popup, committing if selected is true. When closed, it
			// always opens and reports success.
			if (this.droppedDown)
			{
				return this.CloseUp(selected); // will call OnSelectionChangeCommitted if selected
			}
			this.ShowDropDown();
			return true;
		}

		/// <summary>
		/// Called just before the dropped-down dialog window is created and displayed.
		/// </summary>
		protected virtual void OnBeforeDropDown()
		{
		}

		/// <summary>
		/// Called after the dropped-down dialog window is completely created and displayed.
		/// </summary>
		protected virtual void OnDroppedDown()
		{
		}

		bool HideDropDown()
		{
			// Used on deactivation and by the DroppedDown setter; it is always a cancel, so no
			// selection is committed.
			return this.CloseUp(false);
		}

		/// <summary>
		/// Close-up the drop-down state.  If close-up is allowed and the drop-down
		/// wasn't already hidden, a selection notification may be passed.
		/// </summary>
		/// <param name="selected">If true, close-up implies item selection made.  Otherwise, the selection is canceled.</param>
		/// <returns>false if the request was denied, true otherwise.  If true, the drop-down was closed.</returns>
		public bool CloseUp(bool selected)
		{
			if (!this.droppedDown)
			{
				// If not already dropped-down, return "success" for no-op.
				return true;
			}
			// When closing is allowed, droppedDown is cleared before focus moves back and the form
			// hides. A Deactivate raised by those steps re-enters CloseUp through HideDropDown and
			// returns at once instead of closing twice.
			if (!this.CanDropDownClose(selected))
			{
				// Operation denied.
				return false;
			}

			// Current state being cleared.
			this.droppedDown = false;

			// Ensure that focus leaves the internals of dropped-down dialog.
			this.Focus();

			// Hide the dropped-down dialog.
			this.formDropDown.Hide();

			// Save the drop-down size if different from before and if applicable.
			if (this.dropDownSizeChanged)
			{
				// Only a size the user changed since the last save is written, and it is saved
				// whether or not a selection is committed.
				this.SaveMRUDropDownSize();
			}

			// Give a derived class the opportunity to cancel the selection.
			if (selected)
			{
				// A BeforeSelectionChangeCommitted handler or an override can set Cancel to turn a
				// commit into a cancel. From then on OnFinishSelection, the repaint and
				// SelectionChangeCommitted all see false.
				CancelEventArgs ce = new CancelEventArgs();
				this.OnBeforeSelectionChangeCommitted(ce);
				if (ce.Cancel)
				{
					selected = false;
				}
			}

			// Give a derived class the opportunity to update internal data
			// in response to the drop-down closing.
			this.OnFinishSelection(selected);

			// Notify that selection has occurred.
			if (selected)
			{
				this.InvalidateControl();
				this.OnSelectionChangeCommitted(EventArgs.Empty);
			}

			// Give a derived class the opportunity to clean up in some way
			// after the drop-down has been closed.
			this.OnAfterCloseUp(selected);

			return true;
		}

		/// <summary>
		/// Called from function CloseUp to determine whether or not the drop-down
		/// should actually be closed in response to mouse (or keyboard).
		/// </summary>
		/// <param name="select">true if selection happened, false if the operation was canceled</param>
		/// <returns>false if the operation should be denied</returns>
		protected virtual bool CanDropDownClose(bool select)
		{
			// Returning false keeps the popup open: CloseUp returns false, and a closing key stays
			// unhandled.
			return true;
		}

		/// <summary>
		/// Called from function CloseUp to update component internals
		/// as a result of the drop-down being closed.
		/// </summary>
		/// <param name="commit">true if selection happened</param>
		protected virtual void OnFinishSelection(bool commit)
		{
		}

		/// <summary>
		/// Called at the end of function CloseUp to allow the derived class to
		/// make process cleanup after the drop-down is closed.
		/// </summary>
		/// <param name="committed">true if the selection was committed in the course of operation</param>
		protected virtual void OnAfterCloseUp(bool committed)
		{
		}

		[Category("Behavior")]
		[Browsable(true)]
		public event CancelEventHandler BeforeSelectionChangeCommitted
		{
			add
			{
				this.beforeSelectionChangeCommittedHandler += value;
			}
			remove
			{
				this.beforeSelectionChangeCommittedHandler -= value;
			}
		}

		/// <summary>
		/// Called just before notifying the user of a new selection.
		/// At this point, the base class has already committed the change.
		/// </summary>
		/// <param name="e">event args with a cancel flag, which can be used to cancel the selection</param>
		protected virtual void OnBeforeSelectionChangeCommitted(CancelEventArgs e)
		{
			if (this.beforeSelectionChangeCommittedHandler != null)
			{
                // All handlers share one CancelEventArgs, so any one of them setting Cancel
                // cancels; CloseUp reads it after all have run.
                this.beforeSelectionChangeCommittedHandler.Invoke(this, e);
			}
		}

		/// <summary>
		/// Occurs when the user chooses an item and the selection change has become
		/// official.
		/// </summary>
		[Category("Behavior")]
		[Browsable(true)]
		public event EventHandler SelectionChangeCommitted
		{
			add
			{
				this.selectionChangeCommittedHandler += value;
			}
			remove
			{
				this.selectionChangeCommittedHandler -= value;
			}
		}

		/// <summary>
		/// Called just after notifying the user of a new selection.
		/// At this point, the base class has already committed its reaction to the new selection,
		/// e.g. the drop-down dialog has been closed.
		/// </summary>
		/// <param name="e">event args, not currently used</param>
		protected virtual void OnSelectionChangeCommitted(EventArgs e)
		{
			if (this.selectionChangeCommittedHandler != null)
			{
                this.selectionChangeCommittedHandler.Invoke(this, e);
			}
		}
		#endregion

		#region Event processing
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// A left click anywhere on the control, not just on the button, focuses it and opens
			// the popup. The button is repainted so it shows pressed while the mouse is held.
			if (e.Button == MouseButtons.Left)
			{
				this.Focus();
				this.InvalidateDropDownButton();
				this.ShowDropDown();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.Left)
			{
				// While the left button is held, the pressed look follows whether the cursor is
				// over the button (IsButtonPushed).
				this.InvalidateDropDownButton();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.InvalidateDropDownButton();
		}

		/// <summary>
		/// Called when the drop-down window is deactivated; hides the drop-down.
		/// </summary>
		void OnDropDownDeactivate(Object sender, EventArgs e)
		{
			// Clicking outside the popup or switching windows deactivates the form, which closes
			// it as a cancel.
			this.HideDropDown();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			HandleKeyEvent(e);
		}

		void DropDownCtrlKeyDown(Object sender, KeyEventArgs e)
		{
			HandleKeyEvent(e);
		}

		protected virtual void HandleKeyEvent(KeyEventArgs e)
		{
			// Skips keys that an earlier handler already marked handled.
			if (e.Handled)
			{
				return;
			}
			
			// Process alt key combinations.
			if (e.Alt)
			{
				// Alt+Up or Alt+Down toggles the popup, committing if it closes. Every other Alt
				// combination is left alone by returning here.
				if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
				{
					e.Handled = this.ToggleDropDown(true);
				}
				return;
			}

			// The keys below count only with no Shift, Control or Alt held. F4 toggles like
			// Alt+arrow. Escape closes as a cancel and Enter as a commit, but only while open.
			// Handled follows CloseUp's result, so a refused close leaves the key for others.
			if ((e.Modifiers & (Keys.Shift | Keys.Control | Keys.Alt)) == 0)
			{
				if (e.KeyCode == Keys.F4)
				{
					e.Handled = this.ToggleDropDown(true);
				}
				else if (e.KeyCode == Keys.Escape)
				{
					if (this.droppedDown)
					{
						e.Handled = this.CloseUp(false);
					}
				}
				else if (e.KeyCode == Keys.Return)
				{
					if (this.droppedDown)
					{
						e.Handled = this.CloseUp(true);
					}
				}
			}
		}
		#endregion

		#region UI Painting

		/// <summary>
		/// Turn off invalidation.
		/// </summary>
		public void BeginUpdate()
		{
			// Calls nest: after two BeginUpdate calls, the first EndUpdate leaves the count at 1
			// without repainting, and the second brings it to 0 and repaints once.
			this.updateCount++;
		}

		/// <summary>
		/// Turn on invalidation; perform deferred invalidations if appropriate.
		/// </summary>
		public void EndUpdate()
		{
			if ((--this.updateCount) == 0)
			{
				InvalidateControl();
			}
		}

		protected void InvalidateControl()
		{
			// While updates are suspended or the control is hidden, nothing is invalidated or
			// queued; EndUpdate makes up for it with one full repaint.
			if (this.updateCount <= 0 && this.Visible)
			{
				this.Invalidate();
			}
		}

		void InvalidateDropDownButton()
		{
			if (this.updateCount <= 0 && this.Visible)
			{
				this.Invalidate(this.GetDropDownButtonRect());
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The background fills the whole client area, border included, so it is drawn first,
			// with the button and item drawn on top.
			this.PaintBackground(e);
			this.PaintComboButton(e);
			this.PaintItem(e.Graphics, this.GetItemRect());
		}

		void PaintBackground(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle rect = this.ClientRectangle;

			if ((comboBorderStyle != BorderStyle.None))
			{
				// With visual styles, the border and fill come from the theme's text box part:
				// disabled, hot (hover while closed) or normal.
				if (Application.RenderWithVisualStyles)
				{
					VisualStyleElement element;
					if (!this.Enabled)
					{
						element = VisualStyleElement.TextBox.TextEdit.Disabled;
					}
					else if (highlighted && !droppedDown)
					{
						element = VisualStyleElement.TextBox.TextEdit.Hot;
					}
					else
					{
						element = VisualStyleElement.TextBox.TextEdit.Normal;
					}
					VisualStyleRenderer renderer = new VisualStyleRenderer(element);
					renderer.DrawBackground(g, rect);
				}
				else
				{
					g.FillRectangle(this.Enabled ? SystemBrushes.Window : SystemBrushes.Control, rect);
					if (comboBorderStyle == BorderStyle.Fixed3D)
					{
						// Unthemed Fixed3D draws a sunken border, flattened when IsPainting3D is
						// false, for example Popup style while not hovered, focused or open.
						bool inside3d = IsPainting3D();
						ControlPaint.DrawBorder3D(g, rect, inside3d ? Border3DStyle.Sunken : Border3DStyle.Sunken | Border3DStyle.Flat);
					}
					else
					{
						ControlPaint.DrawBorder(g, rect, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
					}
				}
			}
			else
			{
				g.FillRectangle(this.Enabled ? SystemBrushes.Window : SystemBrushes.Control, rect);
			}
		}

		void PaintComboButton(PaintEventArgs e)
		{
			Rectangle rect = this.GetDropDownButtonRect();
			if (Application.RenderWithVisualStyles)
			{
				this.PaintComboButtonThemed(e.Graphics, rect);
			}
			else
			{
				this.PaintComboButtonNormal(e.Graphics, rect);
			}
		}

		void PaintComboButtonThemed(Graphics g, Rectangle rect)
		{
			VisualStyleElement element;
			if (!this.Enabled)
			{
				element = VisualStyleElement.ComboBox.DropDownButton.Disabled;
			}
			else if (IsButtonPushed())
			{
				element = VisualStyleElement.ComboBox.DropDownButton.Pressed;
			}
			else if (highlighted && !droppedDown)
			{
				element = VisualStyleElement.ComboBox.DropDownButton.Hot;
			}
			else
			{
				element = VisualStyleElement.ComboBox.DropDownButton.Normal;
			}
			VisualStyleRenderer renderer = new VisualStyleRenderer(element);
			renderer.DrawBackground(g, rect);
		}

		void PaintComboButtonNormal(Graphics g, Rectangle rect)
		{
			ButtonState state;
			if (!this.Enabled)
			{
				state = ButtonState.Inactive;
			}
			else if (IsButtonPushed())
			{
				state = ButtonState.Pushed;
			}
			else
			{
				if (IsPainting3D())
				{
					state = ButtonState.Normal;
				}
				else
				{
					// The flat button is grown by one pixel at the top and at the bottom.
					state = ButtonState.Flat;
					rect.Y -= 1;
					rect.Height += 2;
				}
			}
			ControlPaint.DrawComboButton(g, rect, state);
		}

		/// <summary>
		/// Called to paint the editable item, plus a cue banner if the item text is empty.
		/// In most cases, the derived class overriding this function will want to call
		/// either PaintItemText( ), PaintCueBanner( ), or both.
		/// </summary>
		/// <param name="g">graphics canvas</param>
		/// <param name="rect">rectangle in which to paint</param>
		public virtual void PaintItem(Graphics g, Rectangle rect)
		{
			// PaintedItemText defaults to Text, and a derived class can show something else
			// without changing Text; empty text shows the cue banner instead.
			string text = this.PaintedItemText;
			if (text.Length > 0)
			{
				this.PaintItemText(g, rect, text);
			}
			else
			{
				this.PaintCueBanner(g, rect);
			}
		}

		protected virtual string PaintedItemText
		{
			get
			{
				return this.Text;
			}
		}

		protected void PaintItemText(Graphics g, Rectangle rect, string text)
		{
			if (text == null || text.Length == 0)
			{
				return;
			}

			// Shrink away left and right insets.
			rect.Width -= 2;

			// Shrink away top and bottom insets.
			rect.Y += 2;
			rect.Height -= 4;
			// After trimming 2 pixels on the right and 2 at top and bottom, an area with no width
			// or height left draws nothing.
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				return;
			}

			bool focused = this.Focused && this.Enabled;
			// Focused text uses the system highlight colors on a highlight bar as wide as the
			// measured text, capped at the rect width. System brushes are shared and must not be
			// disposed, so only the SolidBrush made for the unfocused case is disposed at the end.
			Brush brush = focused ? SystemBrushes.HighlightText : new SolidBrush(this.ForeColor);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;
			format.Trimming = StringTrimming.EllipsisCharacter;
			Font font = this.Font;
			if (focused)
			{
				SizeF size = g.MeasureString(text, font, rect.Width, format);
				g.FillRectangle(SystemBrushes.Highlight, (float)rect.Left, (float)rect.Top, Math.Min(size.Width, rect.Width), rect.Height);
			}
			g.DrawString(text, font, brush, rect, format);
			if (!focused)
			{
				brush.Dispose();
			}
		}

		protected void PaintCueBanner(Graphics g, Rectangle rect)
		{
			// The banner is drawn only when set and the control is enabled, in gray, without
			// trimming; unlike item text, no right inset is taken.
			if (this.cueBanner.Length == 0)
			{
				return;
			}
			if (!this.Enabled)
			{
				return;
			}

			// Shrink away top and bottom insets.
			rect.Y += 2;
			rect.Height -= 4;
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				return;
			}

			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;
			format.Trimming = StringTrimming.None;
			Brush brush = Brushes.Gray;
			g.DrawString(this.cueBanner, this.Font, brush, rect, format);
		}

		bool IsPainting3D()
		{
			// Flat never looks raised, and Standard and System always do; Popup looks raised only
			// while hovered, focused or open.
			if (flatStyle == FlatStyle.Flat)
			{
				// Flat or nothing
				return false;
			}
			else if (flatStyle != FlatStyle.Popup)
			{
				// Standard or System
				return true;
			}

			// highlighted, droppedDown, or focused
			return this.highlighted || this.Focused || this.DroppedDown;
		}

		bool IsButtonPushed()
		{
			// The button counts as pushed while the left button is held with the cursor over the
			// button rectangle; this is read at paint time rather than tracked from mouse events.
			if (MouseButtons == MouseButtons.Left)
			{
				return GetDropDownButtonRect().Contains(this.PointToClient(Control.MousePosition));
			}
			return false;
		}
		#endregion

		#region Sizegrip
		/// <summary>
		/// A label in the popup's bottom-right corner that resizes the whole popup form while
		/// dragged with the left button; it keeps the popup at least as wide as the combo box.
		/// </summary>
		class LabelSizeGrip : Label
		{
			Size dragOffset;
			Control outerControl;

			public LabelSizeGrip(Control outerControl)
			{
				this.outerControl = outerControl;
				// UserPaint makes OnPaint draw the grip glyph, and the diagonal cursor shows that
				// dragging resizes both ways.
				this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
				this.Cursor = Cursors.SizeNWSE;
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				ControlPaint.DrawSizeGrip(e.Graphics, SystemColors.Control, this.ClientRectangle);
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);
				if (e.Button == MouseButtons.Left)
				{
					// Remember offset from the bottom right corner, to allow
					// correct sizing when these parameters change.
					Point mousePos = Cursor.Position;
					Rectangle screenRect = this.RectangleToScreen(this.ClientRectangle);
					// Distance from the cursor to the grip's bottom-right corner at press time. It
					// is kept so that corner stays the same distance from the cursor during the
					// drag instead of jumping under it.
					this.dragOffset = new Size(Math.Abs(mousePos.X - screenRect.Right), Math.Abs(mousePos.Y - screenRect.Bottom));
				}
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);
				if (e.Button == MouseButtons.Left)
				{
					Form form = this.FindForm();
					Point mousePosition = Cursor.Position;
					Point formPosition = form.Location;
					// The new size runs from the form's top-left corner to the cursor, plus the
					// press offset: form at (100,200), cursor at (400,450) and offset (5,3) give
					// 305x253. It is never narrower than the combo box nor shorter than the grip
					// plus 20. The resize raises SizeChanged, which OnDropDownSizeChanged records.
					int width = mousePosition.X - formPosition.X + this.dragOffset.Width;
					int height = mousePosition.Y - formPosition.Y + this.dragOffset.Height;
					int minWidth = this.outerControl.Width;
					if (width < minWidth)
					{
						width = minWidth;
					}
					int minHeight = this.Height + 20;
					if (height < minHeight)
					{
						height = minHeight;
					}
					form.Size = new Size(width, height);
				}
			}
		}
		#endregion

		#region Private member fields

		/// <summary>
		/// Popup sizing bounds in pixels: 120 is the form's initial height and the DropDownHeight
		/// designer default. 60 and 500 clamp the preferred height, and 500 caps the preferred
		/// width.
		/// </summary>
		const int defDropDownHeight = 120;
		const int defMinPreferredDropDownHeight = 60;
		const int defMaxPreferredDropDownHeight = 500;
		const int defMaxPreferredDropDownWidth = 500;

		/// <summary>
		/// The dropped-down floating dialog.
		/// </summary>
		Form formDropDown;

		/// <summary>
		/// A border panel inside the floating dialog.
		/// </summary>
		Panel panelDropDown;
		
		/// <summary>
		/// A size-grip control in the floating dialog.
		/// </summary>
		LabelSizeGrip labelSizeGrip;

		/// <summary>
		/// The inner dropped-down control.
		/// </summary>
		Control ctrlDropDown;

		/// <summary>
		/// The inner status-bar control.
		/// </summary>
		/// <remarks>
		/// This is optional. In some cases, it is useful to
		/// change modes in some way within or wrt the
		/// drop-down control. Therefore this control is offered
		/// as an affordance that host programmers can use at
		/// their discretion.
		/// </remarks>
		Control ctrlStatusBar;
		
		/// <summary>
		/// These initial values match the DefaultValue attributes on FlatStyle, ComboBorderStyle
		/// and SettingNameDropDownSize.
		/// </summary>
		FlatStyle flatStyle = FlatStyle.Standard;
		BorderStyle comboBorderStyle = BorderStyle.Fixed3D;
		string settingNameDropDownSize = "DropDownSize";

		/// <summary>
		/// optional preferred height
		/// </summary>
		int dropDownHeight;

		/// <summary>
		/// optional preferred width
		/// </summary>
		int dropDownWidth;

		/// <summary>
		/// extra button width
		/// </summary>
		int additionalButtonWidth;

		/// <summary>
		/// highlight flag
		/// </summary>
		bool highlighted;

		/// <summary>
		/// flag indicating whether drop-down is visible
		/// </summary>
		bool droppedDown;

		/// <summary>
		/// to eliminate redundant painting
		/// </summary>
		int updateCount;

		/// <summary>
		/// fight annoying double-resizing due to immaturity of VS.Net 2003 library
		/// </summary>
		bool suppressSizeChanged;

		/// <summary>
		/// to determine whether drop-down size setting needs to be saved in session state
		/// </summary>
		bool dropDownSizeChanged;

		/// <summary>
		/// a list of verbs, which optionally appear in a canned status bag area
		/// </summary>
		ArrayList verbList;

		/// <summary>
		/// verb event handler for the canned Close label (optional)
		/// </summary>
		EventHandler ehVerbCloseClicked;

		/// <summary>
		/// optional symbolic identifier of the Close verb
		/// </summary>
		string labelTextClose = String.Empty;

		/// <summary>
		/// optional reference to a persistent options storage interface
		/// </summary>
		ISettings settings;

		/// <summary>
		/// optional prompt string
		/// </summary>
		string cueBanner = String.Empty;

		private System.ComponentModel.Container components = null;
		#endregion

		/// <summary>
		/// Backing delegates for the two events declared with explicit add/remove; they are null
		/// while nobody subscribes, which the On... methods check before invoking.
		/// </summary>
		private System.ComponentModel.CancelEventHandler beforeSelectionChangeCommittedHandler;

		private System.EventHandler selectionChangeCommittedHandler;
	}
}
