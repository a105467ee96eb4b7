/*
 * A formatting ToolStrip that builds its buttons and combos in InitializeComponent, fills the font
 * list from the installed font families and preselects the font and size from CoachOpt.TextFont.
 * Changes to the font combo, the size combo or the two colour buttons are raised again as typed
 * events that carry the chosen name, size or colour. Each button carries a Tag string, and once
 * the window handle exists the strip passes itself to AppData.CmdMgr. The constructors must call
 * InitializeComponent before Init, because InitFonts reads and fills the combos created there.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Controls;

namespace ObdaRa.Coach.RichText
{
   public class RichTextToolStrip : ToolStrip
   {
      #region Member Variables
      #endregion

      #region Events
      /// <summary>
      /// Font and size events are raised only for a non-empty name or a non-zero size. They can
      /// also fire during construction, when InitFonts sets the selections and no handler is
      /// attached yet.
      /// </summary>
      public event EventHandler<RichTextFontChangedEventArgs> SelectedFontChanged;
      public event EventHandler<RichTextFontSizeChangedEventArgs> SelectedFontSizeChanged;
      
      public event EventHandler<RichTextColorChangedEventArgs> SelectedFontColorChanged;
      public event EventHandler<RichTextColorChangedEventArgs> SelectedBackColorChanged;
      #endregion

      #region Contructors
      public RichTextToolStrip()
      {
         // set up UI
         InitializeComponent();
         // Selecting items here raises the combos' SelectedIndexChanged handlers; the null checks
         // in the firing methods make that harmless before subscribers exist.
         Init();
      }
      public RichTextToolStrip(System.ComponentModel.IContainer container)
      {
         // set up UI
         container.Add(this);
         InitializeComponent();
         Init();
      }
      #endregion

      #region Event Handling
      protected override void OnHandleCreated(EventArgs e)
      {
         base.OnHandleCreated(e);

         // Registration waits for the handle rather than running in the constructor; if the handle
         // is recreated, WinForms calls OnHandleCreated again and this runs again.
         InitCommands();
      }
      #endregion

      #region Initialization
      private void Init()
      {
         InitFonts();
      }
      private void InitCommands()
      {
         // register command events for handling button press for commands
         AppData.CmdMgr.RegisterToolBarCommands(this);

         // attach events to issue command clean up prior disposing
         AppData.CmdMgr.RegisterToolStripDisposed(this);
      }
      private void InitFonts()
      {
         // default font
         System.Drawing.Font font = ObdaRa.Coach.Options.CoachOpt.TextFont;
         
         // init button
         SelectedFontSize = (int)(font.Size + 0.5f);
         // Reached only when the setter did nothing, which happens when the rounded size is 0 or
         // less.
         if (tbComboFontSize.SelectedIndex < 0)
            tbComboFontSize.SelectedText = @"10";

         // init font combo
         int itemId;
         foreach (System.Drawing.FontFamily fontFam in System.Drawing.FontFamily.Families)
         {
            itemId = tbComboFont.Items.Add(fontFam.Name);
            // Items.Add returns the new item's index. Only the first family whose name exactly
            // matches the default font (case-sensitive) is selected.
            if (tbComboFont.SelectedIndex < 0 && fontFam.Name.Equals(font.Name))
               tbComboFont.SelectedIndex = itemId;
         } // end init fonts

         // if still not in collection default to first font in collection
         if (tbComboFont.SelectedIndex == -1)
            tbComboFont.SelectedIndex = 0;

      } // end InitFonts()
      #endregion 

      #region Properties
      /// <summary>
      /// The getter returns an empty string when nothing is selected. The setter ignores null or
      /// empty values and selects the first font for an unknown name, so "Nope" gives IndexOf -1
      /// and then index 0.
      /// </summary>
      public string SelectedFontName
      {
         get 
         {
            string name = string.Empty;
            int index = tbComboFont.SelectedIndex;

            if (index >= 0)
               name = tbComboFont.Items[index].ToString();

            return name;
         }
         set
         {
            if (!string.IsNullOrEmpty(value))
            {
               int index = tbComboFont.Items.IndexOf(value);
               if (index < 0)
                  index = 0;

               tbComboFont.SelectedIndex = index;
            }
         }
      }
      /// <summary>
      /// The getter parses the selected item's text and returns 0 when nothing is selected or the
      /// text is not an integer. The setter ignores values of 0 or less. An unlisted size such as
      /// 11 selects "10" if that item exists, otherwise the first item.
      /// </summary>
      public int SelectedFontSize
      {
         get 
         {
            int size = 0;

            object item = tbComboFontSize.SelectedItem;
            if (item != null)
               int.TryParse(item.ToString(), out size);

            return size; 
         }
         set
         {
            if (value > 0)
            {
               // The items are resource strings, so they are matched by the value's decimal text,
               // not by number.
               int index = tbComboFontSize.Items.IndexOf(value.ToString());
               if (index < 0)
               {
                  index = tbComboFontSize.Items.IndexOf(@"10");
                  if (index < 0)
                     index = 0;
               }

               tbComboFontSize.SelectedIndex = index;
            }
         }
      }
      #endregion

      #region Event Firing
      private void OnComboFontSelectedIndexChanged(RichTextFontChangedEventArgs e)
      {
         if (SelectedFontChanged != null)
            SelectedFontChanged(this, e);
      }
      private void OnComboFontSizeSelectedIndexChanged(RichTextFontSizeChangedEventArgs e)
      {
         if (SelectedFontSizeChanged != null)
            SelectedFontSizeChanged(this, e);

      }
      private void OnButtonSelectedFontColorChanged(RichTextColorChangedEventArgs e)
      {
         if (SelectedFontColorChanged != null)
            SelectedFontColorChanged(this, e);
      }
      private void OnButtonSelectedBackColorChanged(RichTextColorChangedEventArgs e)
      {
         if (SelectedBackColorChanged != null)
            SelectedBackColorChanged(this, e);
      }
      #endregion

      #region Event Handlers
      private void tbComboFont_SelectedIndexChanged(object sender, EventArgs e)
      {
         // A clear selection yields an empty name and raises no event.
         string selectedFontName = SelectedFontName;
         if (!string.IsNullOrEmpty(selectedFontName))
            OnComboFontSelectedIndexChanged(new RichTextFontChangedEventArgs(selectedFontName));
      }
      private void tbComboFontSize_SelectedIndexChanged(object sender, EventArgs e)
      {
         int selectedFontSize = SelectedFontSize;
         // 0 stands for no selection or unparsable text, so it is never reported.
         if (selectedFontSize != 0)
            OnComboFontSizeSelectedIndexChanged(new RichTextFontSizeChangedEventArgs(selectedFontSize));
      }
      private void tbButtonFontColor_Changed(object sender, EventArgs e)
      {
         // Reports the button's current Color, whatever change raised Changed.
         OnButtonSelectedFontColorChanged(new RichTextColorChangedEventArgs(tbButtonFontColor.Color));
      }
      private void tbButtonBackColor_Changed(object sender, EventArgs e)
      {
         OnButtonSelectedBackColorChanged(new RichTextColorChangedEventArgs(tbButtonBackColor.Color));
      }
      #endregion
       #region ComponentDesigner

      /// <summary>
      /// UI controls
      /// </summary>
      private System.ComponentModel.IContainer components;
      
      private ToolStripButton tbButtonRtfBold;
      private ToolStripButton tbButtonRtfItalic;
      private ToolStripButton tbButtonRtfUnderline;
      private ToolStripComboBox tbComboFontSize;
      private ToolStripComboBox tbComboFont;
      /// <summary>
      /// Both colour buttons start as Transparent. The back-colour button also has "Transparent" as
      /// its Automatic value, while the font-colour button has an empty one.
      /// </summary>
      private ToolStripColorButton tbButtonBackColor;
      private ToolStripColorButton tbButtonFontColor;
      private ToolStripSeparator toolStripSeparator1;
      private ToolStripSeparator toolStripSeparator2;
      private ToolStripButton tbButtonRtfBullet;
      private ToolStripSeparator toolStripSeparator3;
      private ToolStripButton tbButtonRtfOutdent;
      private ToolStripButton tbButtonRtfIndent;
      private ToolStripSeparator toolStripSeparator4;
      private ToolStripButton tbButtonRtfAlignLeft;
      private ToolStripButton tbButtonRtfAlignCenter;
      private ToolStripButton tbButtonRtfAlignRight;
      private ToolStripButton tbButtonRtfAlignBlock;
      private ToolStripSeparator toolStripSeparator5;

      protected override void Dispose(bool disposing)
      {
         // Disposes the designer container's components only on an explicit dispose, not from the
         // finalizer path.
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Component Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RichTextToolStrip));
         this.tbButtonRtfBold = new System.Windows.Forms.ToolStripButton();
         this.tbButtonRtfItalic = new System.Windows.Forms.ToolStripButton();
         this.tbButtonRtfUnderline = new System.Windows.Forms.ToolStripButton();
         this.tbComboFontSize = new System.Windows.Forms.ToolStripComboBox();
         this.tbComboFont = new System.Windows.Forms.ToolStripComboBox();
         this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
         this.tbButtonBackColor = new ObdaRa.Coach.Controls.ToolStripColorButton();
         this.tbButtonFontColor = new ObdaRa.Coach.Controls.ToolStripColorButton();
         this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
         this.tbButtonRtfBullet = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
         this.tbButtonRtfOutdent = new System.Windows.Forms.ToolStripButton();
         this.tbButtonRtfIndent = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
         this.tbButtonRtfAlignLeft = new System.Windows.Forms.ToolStripButton();
         this.tbButtonRtfAlignCenter = new System.Windows.Forms.ToolStripButton();
         this.tbButtonRtfAlignRight = new System.Windows.Forms.ToolStripButton();
         this.tbButtonRtfAlignBlock = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
         this.SuspendLayout();
         // 
         // tbButtonRtfBold
         // 
         this.tbButtonRtfBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.tbButtonRtfBold, "tbButtonRtfBold");
         this.tbButtonRtfBold.Name = "tbButtonRtfBold";
         this.tbButtonRtfBold.Tag = "RichTextFontBold";
         // 
         // tbButtonRtfItalic
         // 
         this.tbButtonRtfItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.tbButtonRtfItalic, "tbButtonRtfItalic");
         this.tbButtonRtfItalic.Name = "tbButtonRtfItalic";
         this.tbButtonRtfItalic.Tag = "RichTextFontItalic";
         // 
         // tbButtonRtfUnderline
         // 
         this.tbButtonRtfUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.tbButtonRtfUnderline, "tbButtonRtfUnderline");
         this.tbButtonRtfUnderline.Name = "tbButtonRtfUnderline";
         this.tbButtonRtfUnderline.Tag = "RichTextFontUnderline";
         // 
         // tbComboFontSize
         // 
         resources.ApplyResources(this.tbComboFontSize, "tbComboFontSize");
         this.tbComboFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.tbComboFontSize.Items.AddRange(new object[] {
            resources.GetString("tbComboFontSize.Items"),
            resources.GetString("tbComboFontSize.Items1"),
            resources.GetString("tbComboFontSize.Items2"),
            resources.GetString("tbComboFontSize.Items3"),
            resources.GetString("tbComboFontSize.Items4"),
            resources.GetString("tbComboFontSize.Items5"),
            resources.GetString("tbComboFontSize.Items6"),
            resources.GetString("tbComboFontSize.Items7"),
            resources.GetString("tbComboFontSize.Items8"),
            resources.GetString("tbComboFontSize.Items9"),
            resources.GetString("tbComboFontSize.Items10"),
            resources.GetString("tbComboFontSize.Items11"),
            resources.GetString("tbComboFontSize.Items12"),
            resources.GetString("tbComboFontSize.Items13"),
            resources.GetString("tbComboFontSize.Items14"),
            resources.GetString("tbComboFontSize.Items15"),
            resources.GetString("tbComboFontSize.Items16"),
            resources.GetString("tbComboFontSize.Items17"),
            resources.GetString("tbComboFontSize.Items18"),
            resources.GetString("tbComboFontSize.Items19"),
            resources.GetString("tbComboFontSize.Items20"),
            resources.GetString("tbComboFontSize.Items21"),
            resources.GetString("tbComboFontSize.Items22"),
            resources.GetString("tbComboFontSize.Items23")});
         this.tbComboFontSize.Name = "tbComboFontSize";
         this.tbComboFontSize.SelectedIndexChanged += new System.EventHandler(this.tbComboFontSize_SelectedIndexChanged);
         // 
         // tbComboFont
         // 
         resources.ApplyResources(this.tbComboFont, "tbComboFont");
         this.tbComboFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.tbComboFont.Name = "tbComboFont";
         this.tbComboFont.SelectedIndexChanged += new System.EventHandler(this.tbComboFont_SelectedIndexChanged);
         // 
         // toolStripSeparator1
         // 
         this.toolStripSeparator1.Name = "toolStripSeparator1";
         resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
         // 
         // tbButtonBackColor
         // 
         this.tbButtonBackColor.Automatic = "Transparent";
         resources.ApplyResources(this.tbButtonBackColor, "tbButtonBackColor");
         this.tbButtonBackColor.Color = System.Drawing.Color.Transparent;
         this.tbButtonBackColor.ColorPalette = ObdaRa.Coach.Controls.ToolStripColorButton.ColorScheme.Normal;
         this.tbButtonBackColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         this.tbButtonBackColor.Name = "tbButtonBackColor";
         this.tbButtonBackColor.Tag = "RichTextBackColor";
         this.tbButtonBackColor.Changed += new System.EventHandler(this.tbButtonBackColor_Changed);
         // 
         // tbButtonFontColor
         // 
         this.tbButtonFontColor.Automatic = "";
         resources.ApplyResources(this.tbButtonFontColor, "tbButtonFontColor");
         this.tbButtonFontColor.Color = System.Drawing.Color.Transparent;
         this.tbButtonFontColor.ColorPalette = ObdaRa.Coach.Controls.ToolStripColorButton.ColorScheme.Normal;
         this.tbButtonFontColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         this.tbButtonFontColor.Name = "tbButtonFontColor";
         this.tbButtonFontColor.Tag = "RichTextFontColor";
         this.tbButtonFontColor.Changed += new System.EventHandler(this.tbButtonFontColor_Changed);
         // 
         // toolStripSeparator2
         // 
         this.toolStripSeparator2.Name = "toolStripSeparator2";
         resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
         // 
         // tbButtonRtfBullet
         // 
         this.tbButtonRtfBullet.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.tbButtonRtfBullet, "tbButtonRtfBullet");
         this.tbButtonRtfBullet.Name = "tbButtonRtfBullet";
         this.tbButtonRtfBullet.Tag = "RichTextParaBullet";
         // 
         // toolStripSeparator3
         // 
         this.toolStripSeparator3.Name = "toolStripSeparator3";
         resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
         // 
         // tbButtonRtfOutdent
         // 
         this.tbButtonRtfOutdent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.tbButtonRtfOutdent, "tbButtonRtfOutdent");
         this.tbButtonRtfOutdent.Name = "tbButtonRtfOutdent";
         this.tbButtonRtfOutdent.Tag = "RichTextOutdent";
         // 
         // tbButtonRtfIndent
         // 
         this.tbButtonRtfIndent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.tbButtonRtfIndent, "tbButtonRtfIndent");
         this.tbButtonRtfIndent.Name = "tbButtonRtfIndent";
         this.tbButtonRtfIndent.Tag = "RichTextIndent";
         // 
         // toolStripSeparator4
         // 
         this.toolStripSeparator4.Name = "toolStripSeparator4";
         resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
         // 
         // tbButtonRtfAlignLeft
         // 
         this.tbButtonRtfAlignLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.tbButtonRtfAlignLeft, "tbButtonRtfAlignLeft");
         this.tbButtonRtfAlignLeft.Name = "tbButtonRtfAlignLeft";
         this.tbButtonRtfAlignLeft.Tag = "RichTextAlignLeft";
         // 
         // tbButtonRtfAlignCenter
         // 
         this.tbButtonRtfAlignCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.tbButtonRtfAlignCenter, "tbButtonRtfAlignCenter");
         this.tbButtonRtfAlignCenter.Name = "tbButtonRtfAlignCenter";
         this.tbButtonRtfAlignCenter.Tag = "RichTextAlignCenter";
         // 
         // tbButtonRtfAlignRight
         // 
         this.tbButtonRtfAlignRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.tbButtonRtfAlignRight, "tbButtonRtfAlignRight");
         this.tbButtonRtfAlignRight.Name = "tbButtonRtfAlignRight";
         this.tbButtonRtfAlignRight.Tag = "RichTextAlignRight";
         // 
         // tbButtonRtfAlignBlock
         // 
         this.tbButtonRtfAlignBlock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.tbButtonRtfAlignBlock, "tbButtonRtfAlignBlock");
         this.tbButtonRtfAlignBlock.Name = "tbButtonRtfAlignBlock";
         this.tbButtonRtfAlignBlock.Tag = "RichTextAlignJustify";
         // 
         // toolStripSeparator5
         // 
         this.toolStripSeparator5.Name = "toolStripSeparator5";
         resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
         // 
         // RichTextToolStrip
         // 
         this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbButtonBackColor,
            this.tbButtonFontColor,
            this.toolStripSeparator1,
            this.tbButtonRtfBold,
            this.tbButtonRtfItalic, 
            this.tbButtonRtfUnderline,
            this.toolStripSeparator2,
            this.tbButtonRtfBullet,
            this.toolStripSeparator3,
            this.tbButtonRtfOutdent,
            this.tbButtonRtfIndent,
            this.toolStripSeparator4,
            this.tbButtonRtfAlignLeft,
            this.tbButtonRtfAlignCenter,
            this.tbButtonRtfAlignRight,
            this.tbButtonRtfAlignBlock,
            this.toolStripSeparator5,
            this.tbComboFontSize,
            this.tbComboFont});
         this.ResumeLayout(false);

      }

      #endregion
      #endregion
   }

   /// <summary>
   /// Holds the whole-number size taken from the size combo; it is set once in the constructor and
   /// is read-only after that.
   /// </summary>
   public class RichTextFontSizeChangedEventArgs : EventArgs
   {
      #region Member Variables
      private int fontSize;
      #endregion 

      #region Constructors
      public RichTextFontSizeChangedEventArgs(int fontSize)
      {
         this.fontSize = fontSize;
      }
      #endregion

      #region Properties
      public int FontSize { get { return fontSize; } }
      #endregion
   }
   /// <summary>
   /// Carries the selected font family name, which is never empty when raised by the toolbar.
   /// </summary>
   public class RichTextFontChangedEventArgs : EventArgs
   {
      #region Member Variables
      private string fontName;
      #endregion 

      #region Constructors
      public RichTextFontChangedEventArgs(string fontName)
      {
         this.fontName = fontName;
      }
      #endregion

      #region Properties
      public string FontName { get { return fontName; } }
      #endregion
   }
   /// <summary>
   /// Carries the colour read from the font or back-colour button at the moment Changed fired.
   /// </summary>
   public class RichTextColorChangedEventArgs : EventArgs
   {
      #region Member Variables
      private System.Drawing.Color color;
      #endregion 

      #region Constructors
      public RichTextColorChangedEventArgs(System.Drawing.Color color)
      {
         this.color = color;
      }
      #endregion

      #region Properties
      public System.Drawing.Color Color { get { return color; } }
      #endregion
   }
}
