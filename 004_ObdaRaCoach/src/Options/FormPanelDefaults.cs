/*
 * Loads the user's defaults for new content from CoachOpt into this options panel's controls, and
 * writes them back when Save is called. The constructor runs the Init methods while lockNotify is
 * raised, so the change events that loading fires do not mark the panel modified. Later user edits
 * reach SetModified through OnSetModified, textBoxAuthor_TextChanged or the font buttons. The two
 * fonts are kept in fields rather than controls because they are picked through one shared
 * FontDialog. The defaults button only refills the controls from the schema's column defaults, and
 * nothing reaches CoachOpt until Save runs.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Options
{
    public class FormPanelDefaults  : COptionPanel
    {
        #region Class Data

        /// <summary>
        /// True when the stored author is unset or the defaults button was used, so Save writes
        /// null instead of the text box contents; typing in the box clears it.
        /// </summary>
        private bool useDefaultAuthor = false;
        /// <summary>
        /// Nesting counter: while above zero, control change handlers skip SetModified; every
        /// increment is paired with a decrement in a finally block.
        /// </summary>
        private int			lockNotify		= 0;

        private System.Windows.Forms.GroupBox	groupBoxLabel;
        private System.Windows.Forms.GroupBox	groupBoxFrame;
        private System.Windows.Forms.Label		labelFG;
        private System.Windows.Forms.Label		labelBG;
        private ObdaRa.Coach.Controls.ColorButton	ColorFG;
        private ObdaRa.Coach.Controls.ColorButton	ColorBG;
        private System.Windows.Forms.Label			label1;
        private ObdaRa.Coach.Controls.NumericUpDownWithInputHandler	borderWidth;
        private System.Windows.Forms.Label 			labelPos;
        private System.Windows.Forms.ComboBox 		comboBoxPos;
        private System.Windows.Forms.Label 			label2;
        private System.Windows.Forms.Button 		buttonLabelFont;
        private System.Windows.Forms.Label 			label3;
        private System.Windows.Forms.Button 		buttonTextFont;
        private System.Windows.Forms.Label 			label4;
        private ObdaRa.Coach.Controls.NumericUpDownWithInputHandler	frameTransparency;
        private System.Windows.Forms.Label 			labelPixel;
        private System.Windows.Forms.Label 			labelPercent;
        private System.Windows.Forms.GroupBox		groupBoxRichText;
        /// <summary>
        /// Current label and text fonts; the FontLabel controls only preview them, and Save reads
        /// these fields.
        /// </summary>
        private System.Drawing.Font					labelFont;
        private System.Drawing.Font					textFont;
        private ObdaRa.Coach.Controls.FontLabel		textFontInfo;
        private ObdaRa.Coach.Controls.FontLabel		labelFontInfo;
        private System.Windows.Forms.ImageList 		imageListButtons;
        private System.ComponentModel.IContainer 	components;
        private System.Windows.Forms.Button buttonDefaults;
        private System.Windows.Forms.GroupBox groupBoxDocProp;
        private System.Windows.Forms.Label labelAuthor;
        private System.Windows.Forms.TextBox textBoxAuthor;
        private ObdaRa.Coach.Controls.ColorButton ColorLabelBG;
        private ObdaRa.Coach.Controls.ColorButton ColorLabelFG;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBoxTimeline;
        private ObdaRa.Coach.Controls.ColorButton btnColor_TimelineItemSelection;
        private ObdaRa.Coach.Controls.ColorButton btnColor_TimelineItem;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.FontDialog		fontDlg;

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Besides layout, this subscribes the colour buttons, position combo and numeric boxes to
        /// OnSetModified, which is why the constructor loads values under lockNotify; borderWidth
        /// is limited to 0–10 and starts at 1.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPanelDefaults));
            this.groupBoxLabel = new System.Windows.Forms.GroupBox();
            this.ColorLabelBG = new ObdaRa.Coach.Controls.ColorButton();
            this.ColorLabelFG = new ObdaRa.Coach.Controls.ColorButton();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.labelFontInfo = new ObdaRa.Coach.Controls.FontLabel();
            this.buttonLabelFont = new System.Windows.Forms.Button();
            this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxPos = new System.Windows.Forms.ComboBox();
            this.labelPos = new System.Windows.Forms.Label();
            this.groupBoxRichText = new System.Windows.Forms.GroupBox();
            this.textFontInfo = new ObdaRa.Coach.Controls.FontLabel();
            this.buttonTextFont = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBoxFrame = new System.Windows.Forms.GroupBox();
            this.labelPercent = new System.Windows.Forms.Label();
            this.labelPixel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.frameTransparency = new ObdaRa.Coach.Controls.NumericUpDownWithInputHandler();
            this.borderWidth = new ObdaRa.Coach.Controls.NumericUpDownWithInputHandler();
            this.label1 = new System.Windows.Forms.Label();
            this.ColorBG = new ObdaRa.Coach.Controls.ColorButton();
            this.ColorFG = new ObdaRa.Coach.Controls.ColorButton();
            this.labelBG = new System.Windows.Forms.Label();
            this.labelFG = new System.Windows.Forms.Label();
            this.fontDlg = new System.Windows.Forms.FontDialog();
            this.buttonDefaults = new System.Windows.Forms.Button();
            this.groupBoxDocProp = new System.Windows.Forms.GroupBox();
            this.textBoxAuthor = new System.Windows.Forms.TextBox();
            this.labelAuthor = new System.Windows.Forms.Label();
            this.groupBoxTimeline = new System.Windows.Forms.GroupBox();
            this.btnColor_TimelineItemSelection = new ObdaRa.Coach.Controls.ColorButton();
            this.btnColor_TimelineItem = new ObdaRa.Coach.Controls.ColorButton();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBoxLabel.SuspendLayout();
            this.groupBoxRichText.SuspendLayout();
            this.groupBoxFrame.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.frameTransparency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderWidth)).BeginInit();
            this.groupBoxDocProp.SuspendLayout();
            this.groupBoxTimeline.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxLabel
            // 
            resources.ApplyResources(this.groupBoxLabel, "groupBoxLabel");
            this.groupBoxLabel.Controls.Add(this.ColorLabelBG);
            this.groupBoxLabel.Controls.Add(this.ColorLabelFG);
            this.groupBoxLabel.Controls.Add(this.label5);
            this.groupBoxLabel.Controls.Add(this.label6);
            this.groupBoxLabel.Controls.Add(this.labelFontInfo);
            this.groupBoxLabel.Controls.Add(this.buttonLabelFont);
            this.groupBoxLabel.Controls.Add(this.label2);
            this.groupBoxLabel.Controls.Add(this.comboBoxPos);
            this.groupBoxLabel.Controls.Add(this.labelPos);
            this.groupBoxLabel.Name = "groupBoxLabel";
            this.groupBoxLabel.TabStop = false;
            // 
            // ColorLabelBG
            // 
            resources.ApplyResources(this.ColorLabelBG, "ColorLabelBG");
            this.ColorLabelBG.BackColor = System.Drawing.SystemColors.Control;
            this.ColorLabelBG.Color = System.Drawing.Color.Transparent;
            this.ColorLabelBG.ColorPalette = ObdaRa.Coach.Controls.ColorButton.ColorScheme.Normal;
            this.ColorLabelBG.Name = "ColorLabelBG";
            this.ColorLabelBG.TabStop = false;
            this.ColorLabelBG.UseVisualStyleBackColor = false;
            this.ColorLabelBG.Changed += new System.EventHandler(this.OnSetModified);
            // 
            // ColorLabelFG
            // 
            resources.ApplyResources(this.ColorLabelFG, "ColorLabelFG");
            this.ColorLabelFG.BackColor = System.Drawing.SystemColors.Control;
            this.ColorLabelFG.Color = System.Drawing.Color.Black;
            this.ColorLabelFG.ColorPalette = ObdaRa.Coach.Controls.ColorButton.ColorScheme.Normal;
            this.ColorLabelFG.Name = "ColorLabelFG";
            this.ColorLabelFG.TabStop = false;
            this.ColorLabelFG.UseVisualStyleBackColor = false;
            this.ColorLabelFG.Changed += new System.EventHandler(this.OnSetModified);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // labelFontInfo
            // 
            resources.ApplyResources(this.labelFontInfo, "labelFontInfo");
            this.labelFontInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelFontInfo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.labelFontInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelFontInfo.Name = "labelFontInfo";
            this.labelFontInfo.PreviewFont = null;
            // 
            // buttonLabelFont
            // 
            resources.ApplyResources(this.buttonLabelFont, "buttonLabelFont");
            this.buttonLabelFont.ImageList = this.imageListButtons;
            this.buttonLabelFont.Name = "buttonLabelFont";
            this.buttonLabelFont.Click += new System.EventHandler(this.buttonLabelFont_Click);
            // 
            // imageListButtons
            // 
            this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
            this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListButtons.Images.SetKeyName(0, "");
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // comboBoxPos
            // 
            resources.ApplyResources(this.comboBoxPos, "comboBoxPos");
            this.comboBoxPos.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPos.Items.AddRange(new object[] {
            resources.GetString("comboBoxPos.Items"),
            resources.GetString("comboBoxPos.Items1"),
            resources.GetString("comboBoxPos.Items2"),
            resources.GetString("comboBoxPos.Items3"),
            resources.GetString("comboBoxPos.Items4"),
            resources.GetString("comboBoxPos.Items5"),
            resources.GetString("comboBoxPos.Items6"),
            resources.GetString("comboBoxPos.Items7"),
            resources.GetString("comboBoxPos.Items8")});
            this.comboBoxPos.Name = "comboBoxPos";
            this.comboBoxPos.SelectedIndexChanged += new System.EventHandler(this.OnSetModified);
            // 
            // labelPos
            // 
            resources.ApplyResources(this.labelPos, "labelPos");
            this.labelPos.Name = "labelPos";
            // 
            // groupBoxRichText
            // 
            resources.ApplyResources(this.groupBoxRichText, "groupBoxRichText");
            this.groupBoxRichText.Controls.Add(this.textFontInfo);
            this.groupBoxRichText.Controls.Add(this.buttonTextFont);
            this.groupBoxRichText.Controls.Add(this.label3);
            this.groupBoxRichText.Name = "groupBoxRichText";
            this.groupBoxRichText.TabStop = false;
            // 
            // textFontInfo
            // 
            resources.ApplyResources(this.textFontInfo, "textFontInfo");
            this.textFontInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.textFontInfo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.textFontInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.textFontInfo.Name = "textFontInfo";
            this.textFontInfo.PreviewFont = null;
            // 
            // buttonTextFont
            // 
            resources.ApplyResources(this.buttonTextFont, "buttonTextFont");
            this.buttonTextFont.ImageList = this.imageListButtons;
            this.buttonTextFont.Name = "buttonTextFont";
            this.buttonTextFont.Click += new System.EventHandler(this.buttonTextFont_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupBoxFrame
            // 
            resources.ApplyResources(this.groupBoxFrame, "groupBoxFrame");
            this.groupBoxFrame.Controls.Add(this.labelPercent);
            this.groupBoxFrame.Controls.Add(this.labelPixel);
            this.groupBoxFrame.Controls.Add(this.label4);
            this.groupBoxFrame.Controls.Add(this.frameTransparency);
            this.groupBoxFrame.Controls.Add(this.borderWidth);
            this.groupBoxFrame.Controls.Add(this.label1);
            this.groupBoxFrame.Controls.Add(this.ColorBG);
            this.groupBoxFrame.Controls.Add(this.ColorFG);
            this.groupBoxFrame.Controls.Add(this.labelBG);
            this.groupBoxFrame.Controls.Add(this.labelFG);
            this.groupBoxFrame.Name = "groupBoxFrame";
            this.groupBoxFrame.TabStop = false;
            // 
            // labelPercent
            // 
            resources.ApplyResources(this.labelPercent, "labelPercent");
            this.labelPercent.Name = "labelPercent";
            // 
            // labelPixel
            // 
            resources.ApplyResources(this.labelPixel, "labelPixel");
            this.labelPixel.Name = "labelPixel";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // frameTransparency
            // 
            resources.ApplyResources(this.frameTransparency, "frameTransparency");
            this.frameTransparency.Name = "frameTransparency";
            this.frameTransparency.ValueChanged += new System.EventHandler(this.OnSetModified);
            // 
            // borderWidth
            // 
            resources.ApplyResources(this.borderWidth, "borderWidth");
            this.borderWidth.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.borderWidth.Name = "borderWidth";
            this.borderWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.borderWidth.ValueChanged += new System.EventHandler(this.OnSetModified);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ColorBG
            // 
            resources.ApplyResources(this.ColorBG, "ColorBG");
            this.ColorBG.BackColor = System.Drawing.SystemColors.Control;
            this.ColorBG.Color = System.Drawing.Color.White;
            this.ColorBG.ColorPalette = ObdaRa.Coach.Controls.ColorButton.ColorScheme.Normal;
            this.ColorBG.Name = "ColorBG";
            this.ColorBG.TabStop = false;
            this.ColorBG.UseVisualStyleBackColor = false;
            this.ColorBG.Changed += new System.EventHandler(this.OnSetModified);
            // 
            // ColorFG
            // 
            resources.ApplyResources(this.ColorFG, "ColorFG");
            this.ColorFG.BackColor = System.Drawing.SystemColors.Control;
            this.ColorFG.Color = System.Drawing.Color.Black;
            this.ColorFG.ColorPalette = ObdaRa.Coach.Controls.ColorButton.ColorScheme.Normal;
            this.ColorFG.Name = "ColorFG";
            this.ColorFG.TabStop = false;
            this.ColorFG.UseVisualStyleBackColor = false;
            this.ColorFG.Changed += new System.EventHandler(this.OnSetModified);
            // 
            // labelBG
            // 
            resources.ApplyResources(this.labelBG, "labelBG");
            this.labelBG.Name = "labelBG";
            // 
            // labelFG
            // 
            resources.ApplyResources(this.labelFG, "labelFG");
            this.labelFG.Name = "labelFG";
            // 
            // fontDlg
            // 
            this.fontDlg.AllowVectorFonts = false;
            this.fontDlg.AllowVerticalFonts = false;
            // 
            // buttonDefaults
            // 
            resources.ApplyResources(this.buttonDefaults, "buttonDefaults");
            this.buttonDefaults.Name = "buttonDefaults";
            this.buttonDefaults.Click += new System.EventHandler(this.buttonDefaults_Click);
            // 
            // groupBoxDocProp
            // 
            resources.ApplyResources(this.groupBoxDocProp, "groupBoxDocProp");
            this.groupBoxDocProp.Controls.Add(this.textBoxAuthor);
            this.groupBoxDocProp.Controls.Add(this.labelAuthor);
            this.groupBoxDocProp.Name = "groupBoxDocProp";
            this.groupBoxDocProp.TabStop = false;
            // 
            // textBoxAuthor
            // 
            resources.ApplyResources(this.textBoxAuthor, "textBoxAuthor");
            this.textBoxAuthor.Name = "textBoxAuthor";
            this.textBoxAuthor.TextChanged += new System.EventHandler(this.textBoxAuthor_TextChanged);
            // 
            // labelAuthor
            // 
            resources.ApplyResources(this.labelAuthor, "labelAuthor");
            this.labelAuthor.Name = "labelAuthor";
            // 
            // groupBoxTimeline
            // 
            resources.ApplyResources(this.groupBoxTimeline, "groupBoxTimeline");
            this.groupBoxTimeline.Controls.Add(this.btnColor_TimelineItemSelection);
            this.groupBoxTimeline.Controls.Add(this.btnColor_TimelineItem);
            this.groupBoxTimeline.Controls.Add(this.label7);
            this.groupBoxTimeline.Controls.Add(this.label8);
            this.groupBoxTimeline.Name = "groupBoxTimeline";
            this.groupBoxTimeline.TabStop = false;
            // 
            // btnColor_TimelineItemSelection
            // 
            resources.ApplyResources(this.btnColor_TimelineItemSelection, "btnColor_TimelineItemSelection");
            this.btnColor_TimelineItemSelection.BackColor = System.Drawing.SystemColors.Control;
            this.btnColor_TimelineItemSelection.Color = System.Drawing.Color.Transparent;
            this.btnColor_TimelineItemSelection.ColorPalette = ObdaRa.Coach.Controls.ColorButton.ColorScheme.Normal;
            this.btnColor_TimelineItemSelection.Name = "btnColor_TimelineItemSelection";
            this.btnColor_TimelineItemSelection.TabStop = false;
            this.btnColor_TimelineItemSelection.UseVisualStyleBackColor = false;
            this.btnColor_TimelineItemSelection.Changed += new System.EventHandler(this.OnSetModified);
            // 
            // btnColor_TimelineItem
            // 
            resources.ApplyResources(this.btnColor_TimelineItem, "btnColor_TimelineItem");
            this.btnColor_TimelineItem.BackColor = System.Drawing.SystemColors.Control;
            this.btnColor_TimelineItem.Color = System.Drawing.Color.Black;
            this.btnColor_TimelineItem.ColorPalette = ObdaRa.Coach.Controls.ColorButton.ColorScheme.Normal;
            this.btnColor_TimelineItem.Name = "btnColor_TimelineItem";
            this.btnColor_TimelineItem.TabStop = false;
            this.btnColor_TimelineItem.UseVisualStyleBackColor = false;
            this.btnColor_TimelineItem.Changed += new System.EventHandler(this.OnSetModified);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // FormPanelDefaults
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxTimeline);
            this.Controls.Add(this.groupBoxDocProp);
            this.Controls.Add(this.buttonDefaults);
            this.Controls.Add(this.groupBoxRichText);
            this.Controls.Add(this.groupBoxLabel);
            this.Controls.Add(this.groupBoxFrame);
            this.Name = "FormPanelDefaults";
            this.groupBoxLabel.ResumeLayout(false);
            this.groupBoxRichText.ResumeLayout(false);
            this.groupBoxFrame.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.frameTransparency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderWidth)).EndInit();
            this.groupBoxDocProp.ResumeLayout(false);
            this.groupBoxDocProp.PerformLayout();
            this.groupBoxTimeline.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public FormPanelDefaults() {
            // Must run first, since every Init method writes into the controls created here.
            InitializeComponent();
            try {
                lockNotify++;

                InitSafely(InitDocumentValues);
                InitSafely(InitFrameValues);
                InitSafely(InitLabelValues);
                InitSafely(InitTextValues);
                InitSafely(InitAnimationValues);
            }
            catch(Exception) {
            }
            finally {
                // In finally so the lock is released even when loading throws, letting later edits
                // mark the panel modified.
                lockNotify--;
            }
        }

        /// <summary>
        /// Writes every group back regardless of whether anything changed, and always returns
        /// SaveResult.SaveOptions.
        /// </summary>
        public override SaveResult Save() {
            SaveDocumentValues();
            SaveFrameValues();
            SaveLabelValues();
            SaveTextValues();
            SaveAnimationValues();
            return SaveResult.SaveOptions;
        }

        #region init methods

        private void InitTextValues() {
            textFont = CoachOpt.TextFont;
            UpdateTextFontInfo();
        }

        private void UpdateTextFontInfo() {
            textFontInfo.PreviewFont = textFont;
        }

        private void InitLabelValues() {
            // Position is stored one-based while the combo is zero-based: Position 3 selects index
            // 2, and an out-of-range value such as 0 or 10 (nine items) falls back to index 0.
            int selectedIndex = CoachOpt.LabelValues.Position - 1;
            if (selectedIndex < 0 || selectedIndex >= comboBoxPos.Items.Count) {
                selectedIndex = 0;
            }
            comboBoxPos.SelectedIndex = selectedIndex;

            labelFont = CoachOpt.LabelFont;
            UpdateLabelFontInfo();
            ColorLabelFG.Color = Color.FromArgb(CoachOpt.LabelValues.ForeColor);
            ColorLabelBG.Color = Color.FromArgb(CoachOpt.LabelValues.BackColor);
        }

        private void UpdateLabelFontInfo() {
            labelFontInfo.PreviewFont = labelFont;
        }

        private void InitDocumentValues() {
            textBoxAuthor.Text = CoachOpt.Author;
            // The box shows CoachOpt.Author, but the flag records whether the underlying
            // Settings.Author is null, so an untouched box saves null back rather than the
            // displayed text.
            useDefaultAuthor = (CoachOpt.Settings.Author == null);
        }

        private void InitFrameValues() {
            ColorFG.Color = Color.FromArgb(CoachOpt.FrameValues.ForeColor);
            ColorBG.Color = Color.FromArgb(CoachOpt.FrameValues.BackColor);
            borderWidth.Value = CoachOpt.FrameValues.FrameWidth;
            // Transparency is stored as a byte and shown as a percent; SaveFrameValues applies the
            // inverse helper.
            frameTransparency.Value = ObdaRa.Coach.Utils.Helpers.ConvertTransparencyByteToPercent(CoachOpt.FrameValues.Transparency);
        }

        private void InitAnimationValues() {
			btnColor_TimelineItem.Color = Color.FromArgb(CoachOpt.Animation.TimelineItemColor);
			btnColor_TimelineItemSelection.Color = Color.FromArgb(CoachOpt.Animation.TimelineItemSelectColor);
		}

		#endregion

		#region save methods

		private void SaveDocumentValues() {
            // Text is trimmed before storing; an empty trimmed box stores an empty string, not
            // null.
            CoachOpt.Author = useDefaultAuthor ? null : textBoxAuthor.Text.Trim();
        }

        private void SaveFrameValues() {
            CoachOpt.FrameValues.ForeColor = ColorFG.Color.ToArgb();
            CoachOpt.FrameValues.BackColor = ColorBG.Color.ToArgb();
            // The cast drops any fractional part of the decimal value.
            CoachOpt.FrameValues.FrameWidth = (int)borderWidth.Value;
            CoachOpt.FrameValues.Transparency = ObdaRa.Coach.Utils.Helpers.ConvertTransparencyPercentToByte(Decimal.ToInt32(frameTransparency.Value));
        }

        private void SaveAnimationValues() {
			CoachOpt.Animation.TimelineItemColor = btnColor_TimelineItem.Color.ToArgb();
			CoachOpt.Animation.TimelineItemSelectColor = btnColor_TimelineItemSelection.Color.ToArgb();
		}

		private void SaveLabelValues() {
            // Inverse of the mapping in InitLabelValues: index 2 is stored as Position 3.
            CoachOpt.LabelValues.Position = comboBoxPos.SelectedIndex + 1;
            SaveLabelFont(labelFont);
            CoachOpt.LabelValues.ForeColor = ColorLabelFG.Color.ToArgb();
            CoachOpt.LabelValues.BackColor = ColorLabelBG.Color.ToArgb();
        }

        private void SaveTextValues() {
            SaveTextFont(textFont);
        }

        /// <summary>
        /// The font is stored as family name, point size and the FontStyle flags as text, for
        /// example "Bold, Italic" for a combined style.
        /// </summary>
        private void SaveLabelFont(Font font) {
            CoachOpt.LabelValues.FontName = font.FontFamily.Name;
            CoachOpt.LabelValues.FontSize = font.Size;
            CoachOpt.LabelValues.FontStyle = font.Style.ToString();
        }

        private void SaveTextFont(Font font) {
            CoachOpt.TextValues.FontName = font.FontFamily.Name;
            CoachOpt.TextValues.FontSize = font.Size;
            CoachOpt.TextValues.FontStyle = font.Style.ToString();
        }

        #endregion

        #region events

        private void buttonLabelFont_Click(object sender, EventArgs e) {
            // The shared dialog is preloaded with the current font; only OK replaces the field,
            // and SetModified is called directly because no control event fires for a font change.
            fontDlg.Font = labelFont;
            if (fontDlg.ShowDialog() == DialogResult.OK) {
                labelFont = fontDlg.Font;
                UpdateLabelFontInfo();
                SetModified();
            }
        }

        private void buttonTextFont_Click(object sender, EventArgs e) {
            fontDlg.Font = textFont;
            if(fontDlg.ShowDialog() == DialogResult.OK) {
                textFont = fontDlg.Font;
                UpdateTextFontInfo();
                SetModified();
            }
        }

        /// <summary>
        /// Shared change handler for colour buttons, position combo and numeric boxes.
        /// </summary>
        private void OnSetModified(object sender, EventArgs e) {
            if (lockNotify == 0) {
                SetModified();
            }
        }

        private void textBoxAuthor_TextChanged(object sender, EventArgs e) {
            if (lockNotify == 0) {
                SetModified();
                // A real edit means the typed author should be saved instead of null.
                useDefaultAuthor = false;
            }
        }

        private void buttonDefaults_Click(object sender, EventArgs e) {
            try {
                // Locked so that each control reset below does not mark the panel modified on its
                // own; one SetModified call at the end covers them all.
                lockNotify++;
                textBoxAuthor.Text = CoachOpt.DefaultAuthor;
                // Set after the text so Save stores null for the author even though the box shows
                // CoachOpt.DefaultAuthor.
                useDefaultAuthor = true;

                // Factory values come from the DefaultValue of the typed DataTable columns; the
                // casts require those defaults to be boxed int or byte, or an InvalidCastException
                // goes to the catch.
                CoachOptSchema.FrameValuesDataTable framevalues = (CoachOptSchema.FrameValuesDataTable)(CoachOpt.FrameValues.Table);
                ColorFG.Color = Color.FromArgb((int)framevalues.ForeColorColumn.DefaultValue);
                ColorBG.Color = Color.FromArgb((int)framevalues.BackColorColumn.DefaultValue);
                borderWidth.Value = (int)framevalues.FrameWidthColumn.DefaultValue;
                frameTransparency.Value = ObdaRa.Coach.Utils.Helpers.ConvertTransparencyByteToPercent((byte)framevalues.TransparencyColumn.DefaultValue);

			    CoachOptSchema.AnimationDataTable animationvalues = (CoachOptSchema.AnimationDataTable)(CoachOpt.Animation.Table);
			    btnColor_TimelineItem.Color = Color.FromArgb((int)animationvalues.TimelineItemColorColumn.DefaultValue);
			    btnColor_TimelineItemSelection.Color = Color.FromArgb((int)animationvalues.TimelineItemSelectColorColumn.DefaultValue);

                // Same one-based to zero-based mapping and fallback to index 0 as in
                // InitLabelValues.
                int selectedIndex = (int)((CoachOptSchema.LabelValuesDataTable)(CoachOpt.LabelValues.Table)).PositionColumn.DefaultValue - 1;
                if (selectedIndex < 0 || selectedIndex >= comboBoxPos.Items.Count) {
                    selectedIndex = 0;
                }
                comboBoxPos.SelectedIndex = selectedIndex;

                Font font = CoachOpt.DefaultLabelFont;
                // The font and its preview are only replaced when the default differs from the
                // current font.
                if (!IsEqualFont(labelFont, font)) {
                    labelFont = font;
                    UpdateLabelFontInfo();
                }

                font = CoachOpt.DefaultTextFont;
                if (!IsEqualFont(textFont, font)) {
                    textFont = font;
                    UpdateTextFontInfo();
                }

                SetModified();
            }
            catch (Exception ex) {
                // The error is reported and the controls keep whatever was reset before the
                // failure; the finally block still releases the lock.
                ErrorHandler.ReportError(ex);
            }
            finally {
                lockNotify--;
            }
        }

        #endregion

        #region helper methods

        private void InitSafely(Action init) {
            try {
                init();
            }
            catch (Exception ex) {
                ErrorHandler.ReportError(ex);
            }
        }

        /// <summary>
        /// Both arguments must be non-null unless they are the same reference. Size is not compared
        /// directly: fonts count as equal when pixel Height, Style and Name all match.
        /// </summary>
        private bool IsEqualFont(Font font1, Font font2) {
            if (object.ReferenceEquals(font1, font2)) {
                return true;
            }
            if ((font1.Height == font2.Height) && (font1.Style == font2.Style) && (font1.Name == font2.Name)) {
                return true;
            }
            return false;
        }

        #endregion
    }
}
