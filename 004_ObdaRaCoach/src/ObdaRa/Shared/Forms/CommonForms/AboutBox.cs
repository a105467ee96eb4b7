/*
 * Shows product details in a borderless window that serves either as an about box or, through one
 * static shared instance, as a splash screen. Construction builds the controls and wires
 * close-on-click, and OnLoad fills the content from the property values, falling back to assembly
 * attributes, the licence manager and embedded resources. The splash instance is held in a static
 * field, and the IsSplash comparison against that field decides whether the window times out, adds
 * a message filter and disposes itself on close. Callers must set the properties before the window
 * is shown, because the content is built only in OnLoad. Clicks, keys and link activity close the
 * window, directly or after a short delay.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ObdaRa.Shared.License.Authorization;

namespace ObdaRa.Shared.Forms.CommonForms
{
	public class AboutBox : Form, IMessageFilter
	{
		#region Constructor

		public AboutBox()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

			this.InitAboutBox();
		}

		// optional constructor for creating splash screen
		private AboutBox(bool isSplash)
		{
			// The static field is set before InitializeComponent, so IsSplash is already true when
			// InitAboutBox and CreateParams run during construction.
			if (isSplash)
			{
				splashBox = this;
			}

			this.InitializeComponent();
			this.InitAboutBox();
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();

				// The image is detached from the picture box before it is disposed, so the control
				// never holds a disposed image.
				Image image = this.pictureBoxImageStrip.Image;
				if (image != null)
				{
					this.pictureBoxImageStrip.Image = null;
					image.Dispose();
				}
			}
			// This runs on both the disposing and finalizer paths. The filter is removed while
			// IsSplash still holds, because clearing splashBox first would make the check false.
			if (IsSplash)
			{
				Application.RemoveMessageFilter(this);
				splashBox = null;
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBox));

            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.pictureBoxImageStrip = new System.Windows.Forms.PictureBox();

            this.panelContact = new System.Windows.Forms.Panel();
            this.labelContactSep4 = new System.Windows.Forms.Label();
            this.labelContactSep3 = new System.Windows.Forms.Label();
            this.linkLabelContactMail = new System.Windows.Forms.LinkLabel();
            this.labelContactSep1 = new System.Windows.Forms.Label();
            this.labelContactObdaRa = new System.Windows.Forms.Label();
            this.labelContactFENSALIX = new System.Windows.Forms.Label();
            this.labelContactStreet = new System.Windows.Forms.Label();
            this.labelContactSep2 = new System.Windows.Forms.Label();
            this.labelContactCity = new System.Windows.Forms.Label();
            this.labelContactPhone = new System.Windows.Forms.Label();
            this.labelContactFax = new System.Windows.Forms.Label();
            this.linkLabelContactWeb = new System.Windows.Forms.LinkLabel();

            this.panelApp = new System.Windows.Forms.Panel();
            this.labelTitleVersionNum = new System.Windows.Forms.Label();
            this.labelTitleModule = new System.Windows.Forms.Label();
            this.labelTitleModuleSep = new System.Windows.Forms.Label();
            this.labelTitleVersion = new System.Windows.Forms.Label();
            this.richTextBoxTitle = new System.Windows.Forms.RichTextBox();

            this.panelLicInfo = new System.Windows.Forms.Panel();
            this.labelLicHeadSerno = new System.Windows.Forms.Label();
            this.labelLicSerno = new System.Windows.Forms.Label();

            this.labelLicFeatures = new System.Windows.Forms.Label();
            this.labelLicHeadFeatures = new System.Windows.Forms.Label();

            this.pictureBoxClaim = new System.Windows.Forms.PictureBox();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.labelSplashStatus = new System.Windows.Forms.Label();
            this.timerSplash = new System.Windows.Forms.Timer(this.components);

            this.panelMainInfo = new System.Windows.Forms.Panel();
            this.richTextBoxMoreInfo = new System.Windows.Forms.RichTextBox();
            this.linkLabelMoreInfo = new System.Windows.Forms.LinkLabel();
            this.linkLabelMoreInfoBack = new System.Windows.Forms.LinkLabel();
            this.panelMoreInfo = new System.Windows.Forms.Panel();

            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImageStrip)).BeginInit();
            this.panelContact.SuspendLayout();
            this.panelApp.SuspendLayout();
            this.panelLicInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClaim)).BeginInit();
            this.panelMainInfo.SuspendLayout();
            this.panelMoreInfo.SuspendLayout();
            this.SuspendLayout();

            // 
            // pictureBoxLogo
            // 
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            // 
            // pictureBoxImageStrip
            // 
            resources.ApplyResources(this.pictureBoxImageStrip, "pictureBoxImageStrip");
            this.pictureBoxImageStrip.BackColor = System.Drawing.Color.Silver;
            this.pictureBoxImageStrip.Name = "pictureBoxImageStrip";
            this.pictureBoxImageStrip.TabStop = false;

            // 
            // panelContact
            // 
            this.panelContact.Controls.Add(this.labelContactSep4);
            this.panelContact.Controls.Add(this.labelContactSep3);
            this.panelContact.Controls.Add(this.linkLabelContactMail);
            this.panelContact.Controls.Add(this.labelContactSep1);
            this.panelContact.Controls.Add(this.labelContactObdaRa);
            this.panelContact.Controls.Add(this.labelContactFENSALIX);
            this.panelContact.Controls.Add(this.labelContactStreet);
            this.panelContact.Controls.Add(this.labelContactSep2);
            this.panelContact.Controls.Add(this.labelContactCity);
            this.panelContact.Controls.Add(this.labelContactPhone);
            this.panelContact.Controls.Add(this.labelContactFax);
            this.panelContact.Controls.Add(this.linkLabelContactWeb);
            this.panelContact.ForeColor = System.Drawing.Color.FromArgb(38, 38, 38);
            resources.ApplyResources(this.panelContact, "panelContact");
            this.panelContact.Name = "panelContact";
            // 
            // labelContactSep4
            // 
            this.labelContactSep4.ForeColor = System.Drawing.Color.FromArgb(153, 0, 51);
            resources.ApplyResources(this.labelContactSep4, "labelContactSep4");
            this.labelContactSep4.Name = "labelContactSep4";
            // 
            // labelContactSep3
            // 
            this.labelContactSep3.ForeColor = System.Drawing.Color.FromArgb(153, 0, 51);
            resources.ApplyResources(this.labelContactSep3, "labelContactSep3");
            this.labelContactSep3.Name = "labelContactSep3";
            // 
            // linkLabelContactMail
            // 
            this.linkLabelContactMail.ActiveLinkColor = System.Drawing.Color.FromArgb(153, 0, 51);
            resources.ApplyResources(this.linkLabelContactMail, "linkLabelContactMail");
            this.linkLabelContactMail.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelContactMail.LinkColor = System.Drawing.Color.FromArgb(153, 0, 51);
            this.linkLabelContactMail.Name = "linkLabelContactMail";
            this.linkLabelContactMail.TabStop = true;
            this.linkLabelContactMail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelContactMail_LinkClicked);
            // 
            // labelContactSep1
            // 
            this.labelContactSep1.ForeColor = System.Drawing.Color.FromArgb(153, 0, 51);
            resources.ApplyResources(this.labelContactSep1, "labelContactSep1");
            this.labelContactSep1.Name = "labelContactSep1";
            // 
            // labelContactObdaRa
            // 
            resources.ApplyResources(this.labelContactObdaRa, "labelContactObdaRa");
            this.labelContactObdaRa.Name = "labelContactObdaRa";
            // 
            // labelContactFENSALIX
            // 
            resources.ApplyResources(this.labelContactFENSALIX, "labelContactFENSALIX");
            this.labelContactFENSALIX.Name = "labelContactFENSALIX";
            // 
            // labelContactStreet
            // 
            resources.ApplyResources(this.labelContactStreet, "labelContactStreet");
            this.labelContactStreet.Name = "labelContactStreet";
            // 
            // labelContactSep2
            // 
            this.labelContactSep2.ForeColor = System.Drawing.Color.FromArgb(153, 0, 51);
            resources.ApplyResources(this.labelContactSep2, "labelContactSep2");
            this.labelContactSep2.Name = "labelContactSep2";
            // 
            // labelContactCity
            // 
            resources.ApplyResources(this.labelContactCity, "labelContactCity");
            this.labelContactCity.Name = "labelContactCity";
            // 
            // labelContactPhone
            // 
            resources.ApplyResources(this.labelContactPhone, "labelContactPhone");
            this.labelContactPhone.Name = "labelContactPhone";
            // 
            // labelContactFax
            // 
            resources.ApplyResources(this.labelContactFax, "labelContactFax");
            this.labelContactFax.Name = "labelContactFax";
            // 
            // linkLabelContactWeb
            // 
            this.linkLabelContactWeb.ActiveLinkColor = System.Drawing.Color.FromArgb(153, 0, 51);
            resources.ApplyResources(this.linkLabelContactWeb, "linkLabelContactWeb");
            this.linkLabelContactWeb.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelContactWeb.LinkColor = System.Drawing.Color.FromArgb(153, 0, 51);
            this.linkLabelContactWeb.Name = "linkLabelContactWeb";
            this.linkLabelContactWeb.TabStop = true;
            this.linkLabelContactWeb.UseCompatibleTextRendering = true;
            this.linkLabelContactWeb.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelContactWeb_LinkClicked);

            // 
            // panelApp
            // 
            resources.ApplyResources(this.panelApp, "panelApp");
            this.panelApp.Controls.Add(this.labelTitleVersionNum);
            this.panelApp.Controls.Add(this.labelTitleModule);
            this.panelApp.Controls.Add(this.labelTitleModuleSep);
            this.panelApp.Controls.Add(this.labelTitleVersion);
            this.panelApp.Controls.Add(this.richTextBoxTitle);
            this.panelApp.Name = "panelApp";
            // 
            // labelTitleVersionNum
            // 
            resources.ApplyResources(this.labelTitleVersionNum, "labelTitleVersionNum");
            this.labelTitleVersionNum.BackColor = System.Drawing.Color.Transparent;
            this.labelTitleVersionNum.ForeColor = System.Drawing.Color.Gray;
            this.labelTitleVersionNum.Name = "labelTitleVersionNum";
            this.labelTitleVersionNum.UseMnemonic = false;
            // 
            // labelTitleModule
            // 
            resources.ApplyResources(this.labelTitleModule, "labelTitleModule");
            this.labelTitleModule.BackColor = System.Drawing.Color.Transparent;
            this.labelTitleModule.ForeColor = System.Drawing.Color.Gray;
            this.labelTitleModule.Name = "labelTitleModule";
            this.labelTitleModule.UseMnemonic = false;
            // 
            // labelTitleModuleSep
            // 
            resources.ApplyResources(this.labelTitleModuleSep, "labelTitleModuleSep");
            this.labelTitleModuleSep.BackColor = System.Drawing.Color.Transparent;
            this.labelTitleModuleSep.ForeColor = System.Drawing.Color.FromArgb(153, 0, 51);
            this.labelTitleModuleSep.Name = "labelTitleModuleSep";
            this.labelTitleModuleSep.UseMnemonic = false;
            // 
            // labelTitleVersion
            // 
            resources.ApplyResources(this.labelTitleVersion, "labelTitleVersion");
            this.labelTitleVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelTitleVersion.ForeColor = System.Drawing.Color.Gray;
            this.labelTitleVersion.Name = "labelTitleVersion";
            this.labelTitleVersion.UseMnemonic = false;
            // 
            // richTextBoxTitle
            // 
            this.richTextBoxTitle.BackColor = System.Drawing.Color.White;
            this.richTextBoxTitle.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxTitle.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.richTextBoxTitle.DetectUrls = false;
            resources.ApplyResources(this.richTextBoxTitle, "richTextBoxTitle");
            this.richTextBoxTitle.Name = "richTextBoxTitle";
            this.richTextBoxTitle.ReadOnly = true;
            this.richTextBoxTitle.TabStop = false;
            this.richTextBoxTitle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.richTextBox_MouseUp);

            // 
            // panelLicInfo
            // 
            resources.ApplyResources(this.panelLicInfo, "panelLicInfo");
            this.panelLicInfo.Controls.Add(this.labelLicHeadSerno);
            this.panelLicInfo.Controls.Add(this.labelLicSerno);
            this.panelLicInfo.Controls.Add(this.labelLicFeatures);
            this.panelLicInfo.Controls.Add(this.labelLicHeadFeatures);
            this.panelLicInfo.Name = "panelLicInfo";
            // 
            // labelLicHeadSerno
            // 
            resources.ApplyResources(this.labelLicHeadSerno, "labelLicHeadSerno");
            this.labelLicHeadSerno.Name = "labelLicHeadSerno";
            // 
            // labelLicSerno
            // 
            resources.ApplyResources(this.labelLicSerno, "labelLicSerno");
            this.labelLicSerno.Name = "labelLicSerno";
            // 
            // labelLicFeatures
            // 
            resources.ApplyResources(this.labelLicFeatures, "labelLicFeatures");
            this.labelLicFeatures.Name = "labelLicFeatures";
            // 
            // labelLicHeadFeatures
            // 
            resources.ApplyResources(this.labelLicHeadFeatures, "labelLicHeadFeatures");
            this.labelLicHeadFeatures.Name = "labelLicHeadFeatures";

            // 
            // pictureBoxClaim
            // 
            resources.ApplyResources(this.pictureBoxClaim, "pictureBoxClaim");
            this.pictureBoxClaim.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.pictureBoxClaim.Name = "pictureBoxClaim";
            this.pictureBoxClaim.TabStop = false;
            // 
            // labelCopyright
            // 
            resources.ApplyResources(this.labelCopyright, "labelCopyright");
            this.labelCopyright.Name = "labelCopyright";
            // 
            // labelSplashStatus
            // 
            resources.ApplyResources(this.labelSplashStatus, "labelSplashStatus");
            this.labelSplashStatus.Name = "labelSplashStatus";
            // 
            // timerSplash
            // 
            this.timerSplash.Tick += new System.EventHandler(this.timerSplash_Tick);

            // 
            // panelMainInfo
            // 
            resources.ApplyResources(this.panelMainInfo, "panelMainInfo");
            this.panelMainInfo.Controls.Add(this.panelApp);
            this.panelMainInfo.Controls.Add(this.panelLicInfo);
            this.panelMainInfo.Name = "panelMainInfo";
            // 
            // richTextBoxMoreInfo
            // 
            resources.ApplyResources(this.richTextBoxMoreInfo, "richTextBoxMoreInfo");
            this.richTextBoxMoreInfo.BackColor = System.Drawing.Color.White;
            this.richTextBoxMoreInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxMoreInfo.Name = "richTextBoxMoreInfo";
            this.richTextBoxMoreInfo.ReadOnly = true;
            this.richTextBoxMoreInfo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.richTextBox_MouseUp);
            // 
            // linkLabelMoreInfo
            // 
            this.linkLabelMoreInfo.ActiveLinkColor = System.Drawing.Color.FromArgb(38, 38, 38);
            resources.ApplyResources(this.linkLabelMoreInfo, "linkLabelMoreInfo");
            this.linkLabelMoreInfo.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelMoreInfo.LinkColor = System.Drawing.Color.FromArgb(38, 38, 38);
            this.linkLabelMoreInfo.Name = "linkLabelMoreInfo";
            this.linkLabelMoreInfo.TabStop = true;
            this.linkLabelMoreInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelMoreInfo_LinkClicked);
            // 
            // linkLabelMoreInfoBack
            // 
            this.linkLabelMoreInfoBack.ActiveLinkColor = System.Drawing.Color.FromArgb(38, 38, 38);
            resources.ApplyResources(this.linkLabelMoreInfoBack, "linkLabelMoreInfoBack");
            this.linkLabelMoreInfoBack.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelMoreInfoBack.LinkColor = System.Drawing.Color.FromArgb(38, 38, 38);
            this.linkLabelMoreInfoBack.Name = "linkLabelMoreInfoBack";
            this.linkLabelMoreInfoBack.TabStop = true;
            this.linkLabelMoreInfoBack.UseCompatibleTextRendering = true;
            this.linkLabelMoreInfoBack.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelMoreInfoBack_LinkClicked);
            // 
            // panelMoreInfo
            // 
            resources.ApplyResources(this.panelMoreInfo, "panelMoreInfo");
            this.panelMoreInfo.BackColor = System.Drawing.Color.White;
            this.panelMoreInfo.Controls.Add(this.richTextBoxMoreInfo);
            this.panelMoreInfo.Name = "panelMoreInfo";

            // 
            // AboutBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.linkLabelMoreInfoBack);
            this.Controls.Add(this.linkLabelMoreInfo);
            this.Controls.Add(this.labelSplashStatus);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.pictureBoxClaim);
            this.Controls.Add(this.panelContact);
            this.Controls.Add(this.pictureBoxLogo);
            this.Controls.Add(this.pictureBoxImageStrip);
            this.Controls.Add(this.panelMainInfo);
            this.Controls.Add(this.panelMoreInfo);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "AboutBox";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImageStrip)).EndInit();
            this.panelContact.ResumeLayout(false);
            this.panelContact.PerformLayout();
            this.panelApp.ResumeLayout(false);
            this.panelApp.PerformLayout();
            this.panelLicInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClaim)).EndInit();
            this.panelMainInfo.ResumeLayout(false);
            this.panelMoreInfo.ResumeLayout(false);
            this.ResumeLayout(false);
        }

		#endregion

		#region Init Dialog

		private void InitAboutBox()
		{
			// One handler instance is stored, so every control shares the same delegate.
			this.ehClickClose = new EventHandler(this.AboutBox_Click);

			// Must run after InitializeComponent, because only the controls that exist now receive
			// the close handler.
			this.InitCloseOnClick(this);

			this.InitLinkLabelArea(this.linkLabelContactMail);
			this.InitLinkLabelArea(this.linkLabelContactWeb);

			if (this.IsSplash)
			{
				// The splash stays above other windows and shows a status line. Only the plain
				// about box enables the more-info links.
				this.StartPosition = FormStartPosition.CenterScreen;
				this.TopMost = true;
				this.labelSplashStatus.Visible = true;
			}
			else
			{
				this.labelSplashStatus.Visible = false;
				this.InitLinkLabelArea(this.linkLabelMoreInfo);
				this.InitLinkLabelArea(this.linkLabelMoreInfoBack);
			}
		}

		/// <summary>
		/// Walks the control tree recursively and attaches the close handler to every control
		/// except LinkLabels and anything inside them, so clicking a link never closes the box.
		/// </summary>
		private void InitCloseOnClick(Control parentControl)
		{
			if (parentControl is LinkLabel)
				return;

			parentControl.Click += this.ehClickClose;
			foreach (Control control in parentControl.Controls)
				this.InitCloseOnClick(control);
		}

		private void InitLinkLabelArea(LinkLabel label)
		{
			// Makes the whole label text clickable, whatever text the resources supplied.
			label.LinkArea = new LinkArea(0, label.Text.Length);
		}

		#endregion Init Dialog
		#region Overrides

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				if (this.IsSplash)
				{
					// WS_EX_TOOLWINDOW to prevent showing the splash screen
					// entry in Taskbar
					cp.ExStyle |= 0x00000080;
				}
				return cp;
			}
		}

		/// <summary>
		/// Content is built here rather than in the constructor, so properties set between
		/// construction and Show take effect.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.InitContents();
		}

		#endregion

		#region Properties

		public string TitleGroup
		{
			get { return this.titleGroup; }
			set { this.titleGroup = value; }
		}

		public string TitleNameBase
		{
			get { return this.titleNameBase; }
			set { this.titleNameBase = value; }
		}

		public string TitleNameMain
		{
			get { return this.titleNameMain; }
			set { this.titleNameMain = value; }
		}

		public string TitlePackage
		{
			get { return this.titlePackage; }
			set { this.titlePackage = value; }
		}

		public string TitleModule
		{
			get { return this.titleModule; }
			set { this.titleModule = value; }
		}

		public void SetTitle(string group, string nameBase, string nameMain)
		{
			this.titleGroup = group;
			this.titleNameBase = nameBase;
			this.titleNameMain = nameMain;
		}

		public void SetFullTitle(string group, string nameBase, string nameMain, string package, string module)
		{
			this.titleGroup = group;
			this.titleNameBase = nameBase;
			this.titleNameMain = nameMain;
			this.titlePackage = package;
			this.titleModule = module;
		}

		public string LicenseSerno
		{
			get { return this.licSerno; }
			set { this.licSerno = value; }
		}

		public string LicenseFeatures
		{
			get { return this.licFeatures; }
			set { this.licFeatures = value; }
		}

		public string Copyright
		{
			get { return this.copyright; }
			set { this.copyright = value; }
		}

		public string AdditionalCopyright
		{
			get { return this.additionalCopyright; }
			set { this.additionalCopyright = value; }
		}

		public bool ShowCopyright
		{
			get { return (this.showCopyright != 0); }
			set { this.showCopyright = value ? 1 : 0; }
		}

		public string MoreInfo
		{
			get { return this.moreInfo; }
			set { this.moreInfo = value; }
		}

		public string ImageCatalogRes
		{
			get { return this.imageCatalogRes; }
			set { this.imageCatalogRes = value; }
		}

		public string ImageCatalogFile
		{
			get { return this.imageCatalogFile; }
			set { this.imageCatalogFile = value; }
		}

		#endregion

		#region Init Contents

		/// <summary>
		/// The order matters: InitAboutBoxInfo must fill the title and image fields before
		/// InitTitle and InitImageStrip read them.
		/// </summary>
		private void InitContents()
		{
			this.InitAboutBoxInfo();
			this.InitVersion();

			this.InitTitle();
			this.InitLicense();
			this.InitCopyright();
			if (this.IsSplash)
			{
				this.InitSplash();
			}
			else
			{
				this.InitMoreInfo();
			}

			this.InitImageStrip();
		}

		/// <summary>
		/// Values set through the properties take precedence, and the attribute fills only fields
		/// that are still null. An empty string counts as set and suppresses the attribute value.
		/// </summary>
		private void InitAboutBoxInfo()
		{
			Assembly assembly = GetAttributeAssembly();
			object[] attributes = assembly.GetCustomAttributes(typeof(AboutBoxInfoAttribute), false);
			if (attributes.Length > 0)
			{
				AboutBoxInfoAttribute attribute = (AboutBoxInfoAttribute)attributes[0];
				if (this.titleGroup == null)
					this.titleGroup = attribute.TitleGroup;
				if (this.titleNameBase == null)
					this.titleNameBase = attribute.TitleNameBase;
				if (this.titleNameMain == null)
					this.titleNameMain = attribute.TitleNameMain;
				if (this.titlePackage == null)
					this.titlePackage = attribute.TitlePackage;
				if (this.titleModule == null)
					this.titleModule = attribute.TitleModule;
				if (this.showCopyright < 0 && attribute.ShowCopyrightSet)
					this.showCopyright = (attribute.ShowCopyright) ? 1 : 0;
				if (this.imageCatalogRes == null)
					this.imageCatalogRes = attribute.ImageCatalogRes;
				if (this.imageCatalogFile == null)
					this.imageCatalogFile = attribute.ImageCatalogFile;
			}
			// With no base or main name from any source, the product name becomes the base name.
			if (this.titleNameBase == null && this.titleNameMain == null)
				this.titleNameBase = Application.ProductName;
		}

		private void InitTitle()
		{
			// RTF \fs takes half-points, and the size is scaled down as DPI rises. Integer 56*96 =
			// 5376 is divided by the float DPI: at 120 DPI that gives 44.8, rounded to 45; at 96
			// DPI it stays 56.
			int fontSize = 56;	// half-points
			bool applyHigherDPI = false;
			using (Graphics graphics = this.CreateGraphics())
			{
				float dpiY = graphics.DpiY;
				if (dpiY > 0)
				{
					applyHigherDPI = (dpiY > 96);
					fontSize = (int)Math.Round(fontSize * 96 / dpiY);
				}
			}

			const string HEADER = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1031{\fonttbl{\f0\fswiss\fcharset0 Arial;}}"
				+ "\r\n"
				+ @"{\colortbl ;\red153\green0\blue51;}"
				+ "\r\n"
				+ @"\viewkind4\uc1\pard\f0\fs";

			StringBuilder builder = new StringBuilder(HEADER);
			builder.Append(fontSize);

			if (this.titleGroup != null && this.titleGroup.Length > 0)
			{
				builder.Append(@"\cf1 ");
				builder.Append(this.titleGroup);
				if (this.titleGroup == "utilius")
				{
					builder.Append(@"\super");
					if (!applyHigherDPI)
						builder.Append(@"\up8");
					builder.Append(@"\'ae");
					if (!applyHigherDPI)
						builder.Append(@"\up0");
					builder.Append(@"\nosupersub");
				}
				// \cf0 resets to the default colour, and the second space separates the group from
				// the name.
				builder.Append(@"\cf0  ");
			}

			if (this.titleNameBase != null && this.titleNameBase.Length > 0)
				builder.Append(this.titleNameBase);

			if (this.titleNameMain != null && this.titleNameMain.Length > 0)
			{
				builder.Append(@"\b ");
				builder.Append(this.titleNameMain);
				builder.Append(@"\b0 ");
			}

			if (this.titlePackage != null && this.titlePackage.Length > 0)
				builder.Append(' ').Append(this.titlePackage);

			builder.Append(@"\par}");

			this.richTextBoxTitle.Rtf = builder.ToString();

			// update location of right-aligned controls
			int gapSep1 = this.labelTitleModuleSep.Left - this.labelTitleModule.Right;
			int gapSep2 = this.labelTitleVersion.Left - this.labelTitleModuleSep.Right;
			int gapSep3 = this.labelTitleVersionNum.Left - this.labelTitleVersion.Right;

			this.labelTitleModule.Text = this.titleModule;
			int nextLabelLeftPos;
			// With no module, both module labels are hidden and the version label moves into the
			// module's slot.
			if (this.titleModule == null || this.titleModule.Length == 0)
			{
				this.labelTitleModule.Visible = false;
				this.labelTitleModuleSep.Visible = false;
				nextLabelLeftPos = this.labelTitleModule.Left;
			}
			else
			{
				this.labelTitleModuleSep.Left = this.labelTitleModule.Right + gapSep1;
				nextLabelLeftPos = this.labelTitleModuleSep.Right + gapSep2;
			}
			this.labelTitleVersion.Left = nextLabelLeftPos;
			this.labelTitleVersionNum.Left = this.labelTitleVersion.Right + gapSep3;
		}

		private void InitVersion()
		{
			string version = Application.ProductVersion.Replace(", ", ".");
			string[] version4 = version.Split('.');
			this.labelTitleVersionNum.Text = String.Join(".", version4, 0, 3);
		}

		private void InitLicense()
		{
			// A null serial falls back to AuthMgr.Instance.SerialNumber.
			if (this.licSerno == null)
				this.licSerno = AuthMgr.Instance.SerialNumber;
			// A serial made only of spaces keeps the designer's label text, which is copied back
			// into the field; otherwise the label shows the serial.
			if (this.licSerno != null && this.licSerno.Length > 0 && this.licSerno.TrimEnd().Length == 0)
				this.licSerno = this.labelLicSerno.Text;
			else
				this.labelLicSerno.Text = this.licSerno;
			this.labelLicFeatures.Text = this.licFeatures;

			// An empty or missing value hides both the value label and its heading.
			if (this.licSerno == null || this.licSerno.Length == 0)
			{
				this.labelLicSerno.Visible = false;
				this.labelLicHeadSerno.Visible = false;
			}
			if (this.licFeatures == null || this.licFeatures.Length == 0)
			{
				this.labelLicFeatures.Visible = false;
				this.labelLicHeadFeatures.Visible = false;
			}
		}

		private void InitCopyright()
		{
			// An unset value becomes "show".
			if (this.showCopyright < 0)
				this.showCopyright = 1;

			string copyright = String.Empty;
			if (this.additionalCopyright != null)
				copyright = this.additionalCopyright;

			if (this.showCopyright > 0)
			{
				string systemCopyright = null;
				if (this.copyright != null && this.copyright.Length > 0)
				{
					systemCopyright = this.copyright;
				}
				else
				{
					Assembly assembly = GetAttributeAssembly();
					object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
					if (attributes.Length > 0)
						systemCopyright = ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
				}

				if (systemCopyright != null)
				{
					if (copyright.Length != 0)
						copyright += Environment.NewLine;
					copyright += systemCopyright;
				}
			}
			this.labelCopyright.Text = copyright;
		}

		private void InitMoreInfo()
		{
			if (this.moreInfo == null || this.moreInfo.Length == 0)
				return;
			this.linkLabelMoreInfo.Visible = true;
		}

		/// <summary>
		/// GetEntryAssembly can return null, for example when the code is hosted by unmanaged code,
		/// so the executing assembly is used instead.
		/// </summary>
		private Assembly GetAttributeAssembly()
		{
			Assembly assembly = Assembly.GetEntryAssembly();
			if (assembly == null)
				assembly = Assembly.GetExecutingAssembly();
			return assembly;
		}

		private void InitImageStrip()
		{
			// Any failure leaves the picture box with the image the designer resources gave it.
			try
			{
				Image image = this.LoadImageStrip();
				if (image != null)
				{
					this.SelectRandomImage(image);
					this.pictureBoxImageStrip.Image = image;
				}
			}
			catch
			{
			}
		}

		private Image LoadImageStrip()
		{
			// An explicit file wins. A relative path resolves against the folder of this assembly,
			// and a missing or unreadable file falls through to the embedded resources.
			string imageCatalogFile = this.imageCatalogFile;
			if (imageCatalogFile != null && imageCatalogFile.Length > 0)
			{
				string file = imageCatalogFile;
				if (!Path.IsPathRooted(file))
				{
					string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
					file = Path.Combine(folder, file);
				}

				if (File.Exists(file))
				{
					try
					{
						// Image.FromFile keeps the file locked until the image is disposed, which
						// happens in Dispose.
						return Image.FromFile(file);
					}
					catch
					{
						;
					}
				}
			}

			string resName = this.imageCatalogRes;
			string alternateName = null;
			// With no resource name set, the name is the base name plus a suffix chosen by title
			// group; if that resource is missing, the bare base name is tried. An explicit name
			// has no fallback.
			if (resName == null || resName.Length == 0)
			{
				string postfix;
				if (this.titleGroup == "utilius")
					postfix = "Utilius";
				else
					postfix = "Enviso";
				alternateName = "ObdaRa.Shared.Forms.AboutBox.AboutBoxImageStrip";
				resName = alternateName + postfix;
			}

			Assembly callingAssembly = this.GetType().Assembly;
			Stream stream = callingAssembly.GetManifestResourceStream(resName);
			if (stream == null && alternateName != null)
				stream = callingAssembly.GetManifestResourceStream(alternateName);
			if (stream != null)
				return Image.FromStream(stream);
			return null;
		}

		private void SelectRandomImage(Image image)
		{
			// Picks a random frame from a multi-frame image and sets that
			// to be the active frame, so a random image is shown.

			try
			{
				FrameDimension frameDim = FrameDimension.Page;
				int numFrames = image.GetFrameCount(frameDim);
				if (numFrames <= 1)
					return;
				// For 4 frames, Next(4) returns 0 to 3. An image with one frame, or a failure,
				// leaves the first frame showing.
				int index = (new Random()).Next(numFrames);
				image.SelectActiveFrame(frameDim, index);
			}
			catch
			{
			}
		}

		#endregion

		#region Static and Splash Screen Related

		/// <summary>
		/// Only one splash exists at a time, and later calls return the current instance.
		/// </summary>
		public static AboutBox CreateSplash()
		{
			if (splashBox != null)
				return splashBox;
			return new AboutBox(true);
		}

		/// <summary>
		/// Works on splashBox rather than this. The previously active form is re-activated so the
		/// splash does not take focus, and Update paints at once, even if the caller keeps the UI
		/// thread busy.
		/// </summary>
		public void ShowSplash()		// for non-modal display
		{
			Form activeForm = Form.ActiveForm;
			splashBox.Show();
			if (activeForm != null)
				activeForm.Activate();
			splashBox.Update();
		}

		public void ShowSplash(uint timeout)	// for non-modal display
		{
			this.timeoutSplash = timeout;
			this.ShowSplash();
		}

		public static AboutBox ShowSplashScreen()
		{
			AboutBox splash = CreateSplash();
			splash.ShowSplash();
			return splashBox;
		}

		/// <summary>
		/// Owned rather than topmost, so the splash stays above only its owner.
		/// </summary>
		public static AboutBox ShowSplashScreen(Form parent)
		{
			AboutBox splash = CreateSplash();
			splash.TopMost = false;
			splash.Owner = parent;
			splash.ShowSplash();
			return splashBox;
		}

		public static AboutBox ShowSplashScreen(uint timeout)
		{
			AboutBox splash = CreateSplash();
			splash.ShowSplash(timeout);
			return splashBox;
		}

		public static bool HideSplashScreen()
		{
			if (splashBox == null)
				return false;
			splashBox.Close();
			return true;
		}

		public static AboutBox SplashScreen
		{
			get { return splashBox; }
		}

		public void SetStatus(string status)
		{
			if (!this.IsSplash)
				return;
			this.labelSplashStatus.Text = status;
			// Refresh repaints synchronously, so the new status shows even while start-up work
			// blocks the message loop.
			this.Refresh();
		}

		#endregion

		#region Splash Support

		private bool IsSplash
		{
			get { return this == splashBox; }
		}

		private void InitSplash()
		{
			// The start tick is recorded when the content is built in OnLoad, so the timeout
			// counts from the first show.
			this.tickCountSplashStarted = Environment.TickCount;
			this.timerSplash.Enabled = true;
			Application.AddMessageFilter(this);
		}

		private void timerSplash_Tick(object sender, EventArgs e)
		{
			int tickCountNow = Environment.TickCount;
			// The unsigned cast of the unchecked difference survives TickCount wrapping: started
			// at int.MaxValue-10 and now int.MinValue+20 still gives 31 ms.
			uint timeSplashRunning = (uint)(tickCountNow - this.tickCountSplashStarted);
			if (timeSplashRunning > this.timeoutSplash)
				this.Close();
		}

		private void DelayClose()
		{
			// For the splash, a zero timeout makes the next timer tick close it, since any elapsed
			// time above zero exceeds the limit.
			if (this.IsSplash)
			{
				this.timeoutSplash = 0;	// update at next splash timer event
				return;
			}

			// The about box closes through a 50 ms one-shot timer, so the close happens after the
			// current mouse or link handling returns.
			Timer timer = new Timer();
			timer.Tick += new EventHandler(this.timerClose_Tick);
			timer.Interval = 50;
			timer.Enabled = true;
		}

		private void timerClose_Tick(object sender, EventArgs e)
		{
			if (sender is Timer)
				((Timer)sender).Dispose();
			this.Close();
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// Closing the splash disposes it, which removes the message filter and clears
			// splashBox so CreateSplash can build a new one.
			if (this.IsSplash)
				this.Dispose(true);
		}

		// from IMessageFilter to auto-close, IMessageFilter.PreFilterMessage()
		public bool PreFilterMessage(ref Message m)
		{
			// This sees messages for every window in the application, so a key press or a right,
			// middle or non-client click anywhere closes the splash. Left clicks in the client
			// area are handled by the Click handlers instead.
			switch (m.Msg)
			{
				case 0x00A1:	// WM_NCLBUTTONDOWN
				case 0x00A4:	// WM_NCRBUTTONDOWN
				case 0x00A7:	// WM_NCMBUTTONDOWN
				case 0x0100:	// WM_KEYDOWN
				case 0x0104:	// WM_SYSKEYDOWN
				case 0x0204:	// WM_RBUTTONDOWN
				case 0x0207:	// WM_MBUTTONDOWN
					this.DelayClose();
					break;
			}
			// Returning false lets every message continue to its target.
			return false;
		}

		#endregion

		#region Event Handlers

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle rect = this.ClientRectangle;
			// DrawRectangle covers width+1 pixels, so a 400x300 client area needs a 399x299
			// rectangle to keep the 1-pixel border inside.
			rect.Width -= 1;
			rect.Height -= 1;
			using (Pen pen = new Pen(Color.FromArgb(0xC0, 0xC0, 0xC0), 1))
				e.Graphics.DrawRectangle(pen, rect);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// KeyPreview is on, so Escape or Enter closes the box even when a child control has
			// focus.
			if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Enter)
			{
				this.Close();
				e.Handled = true;
			}
		}

		private void AboutBox_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void richTextBox_MouseUp(object sender, MouseEventArgs e)
		{
			RichTextBox richTextBox = (RichTextBox)sender;
			// A mouse-up that left no selection in the clicked box closes the window. Dragging to
			// select text keeps it open.
			if (richTextBox.IsHandleCreated && richTextBox.SelectionLength == 0)
				this.DelayClose();
		}

		private void linkLabelContactMail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.ProcessClickLink("mailto:contact@vendor.example");
		}

		private void linkLabelContactWeb_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.ProcessClickLink("http://www.vendor.example");
		}

		private void linkLabelMoreInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (this.moreInfo == null || this.moreInfo.Length == 0)
				return;
			// The text box is filled only on the first view. A value starting with the RTF header
			// is loaded as RTF and anything else as plain text.
			if (this.richTextBoxMoreInfo.TextLength == 0)
			{
				if (this.moreInfo.StartsWith(@"{\rtf"))
					this.richTextBoxMoreInfo.Rtf = this.moreInfo;
				else
					this.richTextBoxMoreInfo.Text = this.moreInfo;
			}
			this.panelMainInfo.Visible = false;
			this.panelMoreInfo.Visible = true;
			this.linkLabelMoreInfo.Visible = false;
			this.linkLabelMoreInfoBack.Visible = true;
			this.linkLabelMoreInfoBack.Focus();
		}

		private void linkLabelMoreInfoBack_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.panelMoreInfo.Visible = false;
			this.panelMainInfo.Visible = true;
			this.linkLabelMoreInfoBack.Visible = false;
			this.linkLabelMoreInfo.Visible = true;
			this.linkLabelMoreInfo.Focus();
		}

		/// <summary>
		/// A failed start shows the error, captioned with the title text. The splash closes after
		/// any link activity, while the about box stays open.
		/// </summary>
		private void ProcessClickLink(string target)
		{
			try
			{
				if (ObdaRa.Coach.Utils.Helpers.IsMono)
					ObdaRa.Coach.Utils.Helpers.XdgOpen(target);
				else
					Process.Start(target);
			}
			catch (Exception exception)
			{
				MessageBox.Show(this, exception.Message, this.richTextBoxTitle.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			if (this.IsSplash)
				this.DelayClose();
		}

		#endregion Event Handlers

		#region InstanceFields

		private static AboutBox splashBox = null;

		/// <summary>
		/// Default 3000 ms, which ShowSplash(uint) replaces and DelayClose sets to 0.
		/// </summary>
		private uint timeoutSplash = 3000;	// splash screen timeout (milliseconds)
		private int tickCountSplashStarted;

		private string titleGroup;
		private string titleNameBase;
		private string titleNameMain;
		private string titlePackage;
		private string titleModule;
		private string licSerno;
		private string licFeatures;
		private string copyright;
		private string additionalCopyright;
		/// <summary>
		/// -1 means unset until InitAboutBoxInfo or InitCopyright settles it.
		/// </summary>
		private int showCopyright = -1;
		private string moreInfo;
		private string imageCatalogRes;
		private string imageCatalogFile;

		#region Controls

		private System.Windows.Forms.PictureBox pictureBoxLogo;
		private System.Windows.Forms.PictureBox pictureBoxImageStrip;

		private System.Windows.Forms.Panel panelContact;
		private System.Windows.Forms.Label labelContactFENSALIX;
		private System.Windows.Forms.Label labelContactObdaRa;
		private System.Windows.Forms.Label labelContactSep1;
		private System.Windows.Forms.Label labelContactStreet;
		private System.Windows.Forms.Label labelContactSep2;
		private System.Windows.Forms.Label labelContactCity;
		private System.Windows.Forms.Label labelContactPhone;
		private System.Windows.Forms.Label labelContactSep3;
		private System.Windows.Forms.Label labelContactFax;
		private System.Windows.Forms.LinkLabel linkLabelContactMail;
		private System.Windows.Forms.Label labelContactSep4;
		private System.Windows.Forms.LinkLabel linkLabelContactWeb;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelApp;
		private System.Windows.Forms.Label labelTitleModule;
		private System.Windows.Forms.Label labelTitleModuleSep;
		private System.Windows.Forms.Label labelTitleVersion;
		private System.Windows.Forms.Label labelTitleVersionNum;
		private System.Windows.Forms.Panel panelLicInfo;
		private System.Windows.Forms.Label labelLicHeadSerno;
		private System.Windows.Forms.Label labelLicSerno;
		private System.Windows.Forms.Label labelLicFeatures;
		private System.Windows.Forms.Label labelLicHeadFeatures;
		private System.Windows.Forms.PictureBox pictureBoxClaim;
		private System.Windows.Forms.Label labelCopyright;
		private System.Windows.Forms.Label labelSplashStatus;
		private System.Windows.Forms.Timer timerSplash;
		private System.Windows.Forms.Panel panelMainInfo;
		private System.Windows.Forms.LinkLabel linkLabelMoreInfo;
		private System.Windows.Forms.RichTextBox richTextBoxMoreInfo;
		private System.Windows.Forms.LinkLabel linkLabelMoreInfoBack;
		private System.Windows.Forms.Panel panelMoreInfo;
		private System.Windows.Forms.RichTextBox richTextBoxTitle;

		#endregion

		private EventHandler ehClickClose;

		#endregion
	}
}
