/*
 * Edits the label of one or more graph items on a property page. GetProperty seeds one keyed value
 * per label property, either from an item's label or, when the item has none, from the options
 * defaults. It then registers the UI update handlers once and replays them to fill the controls.
 * Edits in the name box, Visible check box, position list, font dialog and colour buttons write
 * back into those keyed values and mark the page modified. SetProperty copies only the modified
 * values onto an item, creating or dropping its label as the trimmed text requires. The lockNotify
 * counter keeps control events raised while the name box is filled from being taken as user edits.
 */
#region using
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using ObdaRa.Coach.Graph.KontextMenu.PageControls;
using ObdaRa.Coach.Utils;
#endregion

namespace ObdaRa.Coach.Graph.Pages
{
	/// <summary>
	/// Property page for the label of a graph item.
	/// </summary>
	public class TPageLabelControl : TPageControl
	{
		// Required designer variable.
		private System.ComponentModel.Container components = null;

		#region Variable declarations
		// Label for name text box
		private System.Windows.Forms.Label ctrl_labelName;
		// Text box for name
		private System.Windows.Forms.TextBox ctrl_textBoxName;
		// Check box to set visibility of name
		private System.Windows.Forms.CheckBox ctrl_checkBoxVisible;

		private System.Windows.Forms.Label ctrl_labelPos;
		private System.Windows.Forms.Label ctrl_label1;
		private System.Windows.Forms.Button ctrl_buttonFontDialog;
		private System.Windows.Forms.ComboBox ctrl_comboBoxPos;

		private System.Windows.Forms.Panel panelLabelProps;
        private System.Windows.Forms.Label labelHintShortcut;

		/// <summary>
		/// Button to set the background color of the label
		/// </summary>
		private Controls.ColorButton ctrl_ColorBG;
		/// <summary>
		/// Button to set the foreground color of the label
		/// </summary>
		private Controls.ColorButton ctrl_ColorFG;

		private System.Windows.Forms.Label labelBG;
		private System.Windows.Forms.Label labelFG;
		/// <summary>
		/// Label showing a preview of the font. This label has no background and is centered above the foreground.
		/// </summary>
		private Controls.FontLabel ctrl_labelFontVorschau;

		/// <summary>
		/// Set by OnUpdateLabelText when the loaded text is mixed or non-empty; while set, typing
		/// in the name box no longer checks or clears the Visible box.
		/// </summary>
		private bool hasInitialLabel = false;
		#endregion

		/// <summary>
		/// Nesting counter, above zero while OnUpdateLabelText fills the controls, so
		/// OnActionTextBoxName and OnActionCheckBoxVisible ignore the events this raises instead of
		/// storing them as edits.
		/// </summary>
		private int lockNotify = 0;

		public TPageLabelControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal; the base call runs in
			// both cases and releases the child controls.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Program-Specific Methods

		/// <summary>
		/// Builds the controls, applies localized text and layout from the resources and wires each
		/// editing control to its OnAction handler. The ten position entries are added in a fixed
		/// order because an entry's index is cast straight to GraphItemLabel.Align and back. The
		/// foreground button and its caption sit outside panelLabelProps, which is why
		/// UpdatePanelLabelProps switches them separately.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TPageLabelControl));
            this.ctrl_textBoxName = new System.Windows.Forms.TextBox();
            this.ctrl_checkBoxVisible = new System.Windows.Forms.CheckBox();
            this.ctrl_labelName = new System.Windows.Forms.Label();
            this.ctrl_labelPos = new System.Windows.Forms.Label();
            this.ctrl_comboBoxPos = new System.Windows.Forms.ComboBox();
            this.ctrl_label1 = new System.Windows.Forms.Label();
            this.ctrl_buttonFontDialog = new System.Windows.Forms.Button();
            this.ctrl_labelFontVorschau = new ObdaRa.Coach.Controls.FontLabel();
            this.panelLabelProps = new System.Windows.Forms.Panel();
            this.ctrl_ColorBG = new ObdaRa.Coach.Controls.ColorButton();
            this.labelBG = new System.Windows.Forms.Label();
            this.ctrl_ColorFG = new ObdaRa.Coach.Controls.ColorButton();
            this.labelFG = new System.Windows.Forms.Label();
            this.labelHintShortcut = new System.Windows.Forms.Label();
            this.panelLabelProps.SuspendLayout();
            this.SuspendLayout();
            // 
            // ctrl_textBoxName
            // 
            resources.ApplyResources(this.ctrl_textBoxName, "ctrl_textBoxName");
            this.ctrl_textBoxName.Name = "ctrl_textBoxName";
            this.ctrl_textBoxName.TextChanged += new System.EventHandler(this.OnActionTextBoxName);
            // 
            // ctrl_checkBoxVisible
            // 
            this.ctrl_checkBoxVisible.Checked = true;
            this.ctrl_checkBoxVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.ctrl_checkBoxVisible, "ctrl_checkBoxVisible");
            this.ctrl_checkBoxVisible.Name = "ctrl_checkBoxVisible";
            this.ctrl_checkBoxVisible.CheckedChanged += new System.EventHandler(this.OnActionCheckBoxVisible);
            // 
            // ctrl_labelName
            // 
            resources.ApplyResources(this.ctrl_labelName, "ctrl_labelName");
            this.ctrl_labelName.Name = "ctrl_labelName";
            // 
            // ctrl_labelPos
            // 
            resources.ApplyResources(this.ctrl_labelPos, "ctrl_labelPos");
            this.ctrl_labelPos.Name = "ctrl_labelPos";
            // 
            // ctrl_comboBoxPos
            // 
            this.ctrl_comboBoxPos.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ctrl_comboBoxPos, "ctrl_comboBoxPos");
            this.ctrl_comboBoxPos.Items.AddRange(new object[] {
            resources.GetString("ctrl_comboBoxPos.Items"),
            resources.GetString("ctrl_comboBoxPos.Items1"),
            resources.GetString("ctrl_comboBoxPos.Items2"),
            resources.GetString("ctrl_comboBoxPos.Items3"),
            resources.GetString("ctrl_comboBoxPos.Items4"),
            resources.GetString("ctrl_comboBoxPos.Items5"),
            resources.GetString("ctrl_comboBoxPos.Items6"),
            resources.GetString("ctrl_comboBoxPos.Items7"),
            resources.GetString("ctrl_comboBoxPos.Items8"),
            resources.GetString("ctrl_comboBoxPos.Items9")});
            this.ctrl_comboBoxPos.Name = "ctrl_comboBoxPos";
            this.ctrl_comboBoxPos.SelectedIndexChanged += new System.EventHandler(this.OnActionComboBoxPos);
            // 
            // ctrl_label1
            // 
            resources.ApplyResources(this.ctrl_label1, "ctrl_label1");
            this.ctrl_label1.Name = "ctrl_label1";
            // 
            // ctrl_buttonFontDialog
            // 
            resources.ApplyResources(this.ctrl_buttonFontDialog, "ctrl_buttonFontDialog");
            this.ctrl_buttonFontDialog.Name = "ctrl_buttonFontDialog";
            this.ctrl_buttonFontDialog.Click += new System.EventHandler(this.OnActionFontDialogButton);
            // 
            // ctrl_labelFontVorschau
            // 
            resources.ApplyResources(this.ctrl_labelFontVorschau, "ctrl_labelFontVorschau");
            this.ctrl_labelFontVorschau.Name = "ctrl_labelFontVorschau";
            this.ctrl_labelFontVorschau.PreviewFont = null;
            // 
            // panelLabelProps
            // 
            resources.ApplyResources(this.panelLabelProps, "panelLabelProps");
            this.panelLabelProps.Controls.Add(this.ctrl_ColorBG);
            this.panelLabelProps.Controls.Add(this.labelBG);
            this.panelLabelProps.Controls.Add(this.ctrl_buttonFontDialog);
            this.panelLabelProps.Controls.Add(this.ctrl_comboBoxPos);
            this.panelLabelProps.Controls.Add(this.ctrl_label1);
            this.panelLabelProps.Controls.Add(this.ctrl_labelPos);
            this.panelLabelProps.Controls.Add(this.ctrl_labelFontVorschau);
            this.panelLabelProps.Name = "panelLabelProps";
            // 
            // ctrl_ColorBG
            // 
            resources.ApplyResources(this.ctrl_ColorBG, "ctrl_ColorBG");
            this.ctrl_ColorBG.Automatic = "Transparent";
            this.ctrl_ColorBG.BackColor = System.Drawing.SystemColors.Control;
            this.ctrl_ColorBG.Color = System.Drawing.Color.Transparent;
            this.ctrl_ColorBG.ColorPalette = ObdaRa.Coach.Controls.ColorButton.ColorScheme.Normal;
            this.ctrl_ColorBG.Name = "ctrl_ColorBG";
            this.ctrl_ColorBG.TabStop = false;
            this.ctrl_ColorBG.UseVisualStyleBackColor = false;
            this.ctrl_ColorBG.Changed += new System.EventHandler(this.OnActionPanelColorBG_Changed);
            // 
            // labelBG
            // 
            resources.ApplyResources(this.labelBG, "labelBG");
            this.labelBG.Name = "labelBG";
            // 
            // ctrl_ColorFG
            // 
            resources.ApplyResources(this.ctrl_ColorFG, "ctrl_ColorFG");
            this.ctrl_ColorFG.Automatic = "";
            this.ctrl_ColorFG.BackColor = System.Drawing.SystemColors.Control;
            this.ctrl_ColorFG.Color = System.Drawing.Color.Black;
            this.ctrl_ColorFG.ColorPalette = ObdaRa.Coach.Controls.ColorButton.ColorScheme.Normal;
            this.ctrl_ColorFG.Name = "ctrl_ColorFG";
            this.ctrl_ColorFG.TabStop = false;
            this.ctrl_ColorFG.UseVisualStyleBackColor = false;
            this.ctrl_ColorFG.Changed += new System.EventHandler(this.OnActionPanelColorFG_Changed);
            // 
            // labelFG
            // 
            resources.ApplyResources(this.labelFG, "labelFG");
            this.labelFG.Name = "labelFG";
            // 
            // labelHintShortcut
            // 
            resources.ApplyResources(this.labelHintShortcut, "labelHintShortcut");
            this.labelHintShortcut.Name = "labelHintShortcut";
            // 
            // TPageLabelControl
            // 
            this.Controls.Add(this.labelHintShortcut);
            this.Controls.Add(this.ctrl_ColorFG);
            this.Controls.Add(this.panelLabelProps);
            this.Controls.Add(this.ctrl_textBoxName);
            this.Controls.Add(this.labelFG);
            this.Controls.Add(this.ctrl_labelName);
            this.Controls.Add(this.ctrl_checkBoxVisible);
            this.Name = "TPageLabelControl";
            resources.ApplyResources(this, "$this");
            this.panelLabelProps.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// Returns an instance of <see cref="GraphItemLabel.Align"/> from the options.
		/// </summary>
		/// <returns>The default <see cref="GraphItemLabel.Align"/></returns>
		private static GraphItemLabel.Align CreateDefaultLabelAlign()
		{
			// Any exception while reading the stored position falls back to UserDefined.
			try
			{
                // The stored number is cast to the enum without a range check.
                return (GraphItemLabel.Align)ObdaRa.Coach.Options.CoachOpt.LabelValues.Position;
			}
			catch
			{

			}
			return GraphItemLabel.Align.UserDefined;
		}

		/// <summary>
		/// Returns an instance of <see cref="Font"/> from the options.
		/// </summary>
		/// <returns>The default <see cref="Font"/></returns>
		private static Font CreateDefaultFont()
		{
			return ObdaRa.Coach.Options.CoachOpt.LabelFont;
		}

		#region MultiHandlerItem
		/// <summary>
		/// The flag makes repeated GetProperty calls register the six handlers only once.
		/// </summary>
		private void InitListeners()
		{
			if (!initalizedUIUpdateHandler)
			{
				// visibility of the lable
				dataHandler.AddHandler(props.LabelVisible, OnUpdateLabelVisible);
				// text content of the lable
				dataHandler.AddHandler(props.LabelText, OnUpdateLabelText);
				// Button set label position
				dataHandler.AddHandler(props.LabelAlign, OnUpdateLabelAlign);
				// label font
				dataHandler.AddHandler(props.LabelFont, OnUpdateLabelFont);
				// label foreground color
				dataHandler.AddHandler(props.LabelForeground, OnUpdateColorFG);
				// label background color
				dataHandler.AddHandler(props.LabelBackground, OnUpdateColorBG);

				initalizedUIUpdateHandler = true;
			}
		}
		#endregion

		/// <summary>
		/// Focuses the name box and selects its text, so typing replaces the current name at once.
		/// </summary>
		public override void InitialSelectedPage()
		{
			base.InitialSelectedPage();
			ActiveControl = ctrl_textBoxName;
			ctrl_textBoxName.SelectAll();
		}

		/// <summary>
		/// Text is handled first because it can create or remove the label, and every later step
		/// depends on whether a label then exists. Example: a name changed to "  A " is trimmed to
		/// "A", and a label is created if needed and given that text; a name changed to blanks
		/// removes the label and hides it, so font, position and colours are skipped. Any exception
		/// ends the copy and returns false.
		/// </summary>
		public override bool SetProperty(GraphItem item)
		{
			try
			{
				bool hasModification = false;

				if (dataHandler.IsModified(props.LabelText))
				{
					string text = (string)dataHandler.Get(props.LabelText).GetValue();
					text = text.Trim();

					if (text.Length != 0) // if name textbox is not empty, then set the label
                    {
                        if (item.Label == null)
                        {
                            item.Label = new GraphItemLabel();
                        }
                        item.Label.Text = text;
                        hasModification = true;
					}
					else // if name textbox is empty, then erase the label and make visibility false.
					{
						item.Label = null;
						item.ShowLabel = false;
					}

				}


				// Read after the text step, so a label just created or removed decides the
				// remaining properties.
				bool labelExists = item.Label != null;

				if (dataHandler.IsModified(props.LabelVisible))
				{

					// Visibility can be turned on only when a label exists; a checked box with no
					// label still stores false.
					bool showLabel = labelExists && ((bool)dataHandler.Get(props.LabelVisible).GetValue());

					item.ShowLabel = showLabel;
				}

                // if label is not empty
                if (labelExists)
                {
					if (dataHandler.IsModified(props.LabelFont))
					{
						item.Label.Font = GetFontOrDefaultFont();
						hasModification = true;
					}

					if (dataHandler.IsModified(props.LabelAlign))
					{
						item.Label.TextAlign = (GraphItemLabel.Align) dataHandler.Get(props.LabelAlign).GetValue();
						hasModification = true;
					}

					if (dataHandler.IsModified(props.LabelForeground))
					{
						item.Label.Foreground = (Color) dataHandler.Get(props.LabelForeground).GetValue();
						hasModification = true;
					}

					if (dataHandler.IsModified(props.LabelBackground))
					{
						item.Label.Background = (Color)dataHandler.Get(props.LabelBackground).GetValue();
						hasModification = true;
					}

					// Modified is flagged only for changes to the label object; a change to
					// visibility alone leaves it untouched.
					if (hasModification)
					{
						item.Label.Modified = true;
					}
				}

				return true;
			}
			catch (Exception)
			{
			}
			return false;
		}
		/// <summary>
		/// Falls back to the options font when the selection has differing fonts or the stored
		/// value is not a Font; used both for the dialog's start font and for the value written to
		/// an item.
		/// </summary>
		private Font GetFontOrDefaultFont()
		{
			Font font = null;
			bool isMixed = dataHandler.Get(props.LabelFont).IsMixed();
			if (isMixed)
			{
				font = CreateDefaultFont();
			}
			else
			{
				font = dataHandler.Get(props.LabelFont).GetValue() as Font;
				if (font == null)
				{
					font = CreateDefaultFont();
				}
			}

			return font;
		}


		/// <summary>
		/// 
		/// </summary>
		/// <param name="item"></param>
		public override bool GetProperty(GraphItem item)
		{
			// A missing label still seeds every key, with visibility off, empty text and the
			// options defaults, so the controls and later edits have values to work on.
			if (item.Label != null) //if label is available, set corresponding values to all datahandlers
			{
				GraphItemLabel label = item.Label;
				dataHandler.InitValue(props.LabelVisible, item.ShowLabel);
				dataHandler.InitValue(props.LabelText, label.Text);
				dataHandler.InitValue(props.LabelAlign, label.TextAlign);
				dataHandler.InitValue(props.LabelFont, label.Font);
				dataHandler.InitValue(props.LabelForeground, label.Foreground);
				dataHandler.InitValue(props.LabelBackground, label.Background);
            }
            else //if label is not available, set default values to all datahandlers
            {
                dataHandler.InitValue(props.LabelVisible, false);
                dataHandler.InitValue(props.LabelText, string.Empty);
                dataHandler.InitValue(props.LabelAlign, CreateDefaultLabelAlign());
                dataHandler.InitValue(props.LabelFont, CreateDefaultFont());
                // The options hold the colours as ARGB integers.
                dataHandler.InitValue(props.LabelForeground, Color.FromArgb(ObdaRa.Coach.Options.CoachOpt.LabelValues.ForeColor));
                dataHandler.InitValue(props.LabelBackground, Color.FromArgb(ObdaRa.Coach.Options.CoachOpt.LabelValues.BackColor));
            
            }

			// Modified is cleared only after the replay, because filling the controls can raise
			// control events whose handlers call SetModified.
			InitListeners();
			dataHandler.CallWithoutNotify();
			Modified = false;

			return true;
		}
		#endregion

		#region Program-Specific UI-Control Methods
		/// <summary>
		/// OnAction - Used when the Visible check box is selected or unselected.
		/// </summary>
		private void OnActionCheckBoxVisible(object sender, System.EventArgs e)
		{
			// Ignored while OnUpdateLabelText is filling the controls.
			if (lockNotify != 0)
			{
				return;
			}

			dataHandler.SetValue(props.LabelVisible, ctrl_checkBoxVisible.Checked);
			SetModified();

			// Re-evaluates whether the font, position and colour controls can be edited.
			UpdatePanelLabelProps();
		}

		/// <summary>
		/// Keys of the data handler entries, one per edited label property.
		/// </summary>
		private enum props
		{
			LabelVisible, 
			LabelAlign, 
			LabelFont, 
			LabelText, 
			LabelForeground,
			LabelBackground
		};
		
		/// <summary>
		/// OnAction = Used when the name property is changed.
		/// </summary>
		private void OnActionTextBoxName(object sender, System.EventArgs e)
		{
			// Ignored while OnUpdateLabelText sets the text, so loading a name is not stored as an
			// edit.
			if (lockNotify != 0)
			{
				return;
			}
			string text = ctrl_textBoxName.Text.Trim();
			dataHandler.SetValue(props.LabelText, text);
			SetModified();

			bool visible = text.Length != 0; // we use this to check if label is "empty", because if
			// name is deleted, then we also reset the label. if name is not empty, then we set the label.
			// The above logic is applied in SetProperty, so we should have it here as well.

			if (!hasInitialLabel)
			{
				ctrl_checkBoxVisible.Checked = visible;
			}
			ctrl_checkBoxVisible.Enabled = visible;

			// enable or disable panelLabelProps
			UpdatePanelLabelProps();
		}

		/// <summary>
		/// OnAction - Used when the font dialog button is clicked.
		/// </summary>
		private void OnActionFontDialogButton(object sender, System.EventArgs e)
		{
			// Starts from the current font, or from the options font when the selection is mixed.
			Font init_font = GetFontOrDefaultFont();
			using (FontDialog dlg = new FontDialog())
			{
				dlg.Font = init_font;
				dlg.FontMustExist = true;
				dlg.AllowVerticalFonts = false;
				dlg.AllowVectorFonts = false;
				dlg.AllowSimulations = false;

				if (dlg.ShowDialog() == DialogResult.OK)
				{
					dataHandler.SetValue(props.LabelFont, dlg.Font);
					// Replays only the font handler, so the preview label shows the chosen font.
					dataHandler.CallWithoutNotify(props.LabelFont);
					SetModified();
				}
			}
		}

		private void OnActionComboBoxPos(object sender, System.EventArgs e)
		{
			// The entry index is the Align value, matching the order used in OnUpdateLabelAlign.
			dataHandler.SetValue(props.LabelAlign, (GraphItemLabel.Align)ctrl_comboBoxPos.SelectedIndex);
			SetModified();
		}

		/// <summary>
		/// OnAction - Used when a foreground color panel button is clicked.
		/// </summary>
		private void OnActionPanelColorFG_Changed(object sender, System.EventArgs e)
		{
			OnActionPanelColorClick(sender, props.LabelForeground);
		}

		/// <summary>
		/// OnAction - Used when a background color panel button is clicked.
		/// </summary>
		private void OnActionPanelColorBG_Changed(object sender, System.EventArgs e)
		{
			OnActionPanelColorClick(sender, props.LabelBackground);
		}

		/// <summary>
		/// Shared by both colour buttons: the key chooses which value receives the button's colour.
		/// Senders that are not ColorButtons are ignored.
		/// </summary>
		private void OnActionPanelColorClick(object sender, props key)
		{
			Controls.ColorButton button = sender as Controls.ColorButton;
			if (button != null)
			{
				dataHandler.SetValue(key, button.Color);
				// Repaints the button so that it shows the new colour.
				button.Invalidate();
				SetModified();
			}
		}

		/// <summary>
		/// Updates the panel to show if it is enabled or disabled.
		/// </summary>
		private void UpdatePanelLabelProps()
		{
			// Editable only when the label is visible and the trimmed name is non-empty. Example:
			// the name "   " disables the panel even if Visible is checked.
			panelLabelProps.Enabled = ctrl_checkBoxVisible.Checked && ctrl_textBoxName.Text.Trim().Length != 0;
			ctrl_ColorFG.Enabled = labelFG.Enabled = panelLabelProps.Enabled;
		}

		#region Dataupdate-Methoden
		#region update visiblity
		/// <summary>
		/// Handler called when label visibility has changed.
		/// </summary>
		/// <param name="data">The new value for <c>ShowLabel</c>.</param>
		private void OnUpdateLabelVisible(MultiHandlerItem data)
		{
			if (data == null)
			{
				return;
			}
			// A mixed value is shown through UIHelpers.SetModified instead of a checked or cleared
			// state.
			if (data.IsMixed())
			{
				UIHelpers.SetModified(ctrl_checkBoxVisible);
			}
			else
			{
				UIHelpers.SetChecked(ctrl_checkBoxVisible, (bool)data.GetValue());
			}

			UpdatePanelLabelProps();
		}
		#endregion

		#region update label text
		/// <summary>
		/// Handler called when label text has changed.
		/// </summary>
		/// <param name="data">The new value for <c>Label.Text</c>.</param>
		private void OnUpdateLabelText(MultiHandlerItem data)
		{
			if (data == null)
			{
				return;
			}

			// Raised before the text box is touched, so the TextChanged handler skips this change;
			// it is lowered again at the end.
			lockNotify++;
			hasInitialLabel = false;
			if (data.IsMixed())
			{
				UIHelpers.SetModified(ctrl_textBoxName);
				// Mixed text counts as an existing label, so Visible stays enabled.
				hasInitialLabel = true;
			}
			else
			{
				string content = data.GetValue().ToString();
				UIHelpers.SetText(ctrl_textBoxName, content);

				if (content.Length != 0)
				{
					hasInitialLabel = true;
				}
			}

			// Example: a single item whose label text is empty leaves hasInitialLabel false, so
			// Visible is disabled until a name is typed.
			ctrl_checkBoxVisible.Enabled = hasInitialLabel;


			UpdatePanelLabelProps();

			lockNotify--;
		}
		#endregion

		#region update label alignment

		/// <summary>
		/// Handler called when label alignment is to be updated.
		/// </summary>
		/// <param name="data">The new value for <c>Label.TextAlign</c></param>
		private void OnUpdateLabelAlign(MultiHandlerItem data)
		{
			if (data == null)
			{
				return;
			}
			if (data.IsMixed())
			{
				UIHelpers.SetModified(ctrl_comboBoxPos);
			}
			else
			{
				GraphItemLabel.Align alignment = (GraphItemLabel.Align)data.GetValue();
				UIHelpers.SetSelectedIndex(ctrl_comboBoxPos, (int)alignment);
			}
		}
		#endregion

		#region update label font

		/// <summary>
		/// Handler called when label font has changed.
		/// </summary>
		/// <param name="data">The new value for <c>Label.Font</c>.</param>
		private void OnUpdateLabelFont(MultiHandlerItem data)
		{
			if (data == null)
			{
				return;
			}
			// The preview is disabled when the fonts differ and keeps its previous font in that
			// case.
			ctrl_labelFontVorschau.Enabled = !data.IsMixed();
			if (data.IsMixed())
			{
				UIHelpers.SetModified(ctrl_buttonFontDialog);
				UIHelpers.SetModified(ctrl_labelFontVorschau);
			}
			else
			{
				// A value that is not a Font leaves the preview with a null font.
				ctrl_labelFontVorschau.PreviewFont = data.GetValue() as Font;
			}

		}

		#endregion update label font

		#region combobox color
		/// <summary>
		/// Handler called when label foreground has changed.
		/// </summary>
		/// <param name="data">The new value for <c>Label.Foreground</c>.</param>
		private void OnUpdateColorFG(MultiHandlerItem data)
		{
			if (data == null)
			{
				return;
			}
			if (data.IsMixed())
			{
				UIHelpers.SetModified(ctrl_ColorFG);
			}
			else
			{
				ctrl_ColorFG.Color = (Color)data.GetValue();
			}
		}

		/// <summary>
		/// Handler called when label background has changed.
		/// </summary>
		/// <param name="data">The new value for <c>Label.Background</c>.</param>
		private void OnUpdateColorBG(MultiHandlerItem data)
		{
			if (data == null)
			{
				return;
			}
			if (data.IsMixed())
			{
				UIHelpers.SetModified(ctrl_ColorBG);
			}
			else
			{
				ctrl_ColorBG.Color = (Color)data.GetValue();
			}
		}
		#endregion combobox color
		#endregion
		#endregion
	}
}
