namespace ObdaRa.Coach.Animation
{
   partial class AnimationPreview
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose( bool disposing )
      {
         if( disposing && ( components != null ) )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( AnimationPreview ) );
         this.pictureBoxVideo = new System.Windows.Forms.PictureBox();
         this.toolStrip1 = new ObdaRa.Shared.Controls.ToolStripEx();
         this.toolStripButtonZoomOut = new System.Windows.Forms.ToolStripButton();
         this.comboBoxZoom = new ObdaRa.Coach.Controls.ComboBoxZoom();
         this.toolStripButtonZoomIn = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
         this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
         this.toolStripButtonPrev = new System.Windows.Forms.ToolStripButton();
         this.toolStripButtonPlay = new System.Windows.Forms.ToolStripButton();
         this.toolStripButtonNext = new System.Windows.Forms.ToolStripButton();
         this.toolStripButtonLast = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
         this.toolStripButtonRepeat = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
         this.toolStripLabelNr = new System.Windows.Forms.ToolStripLabel();
         ( (System.ComponentModel.ISupportInitialize)( this.pictureBoxVideo ) ).BeginInit();
         this.toolStrip1.SuspendLayout();
         this.SuspendLayout();
         // 
         // pictureBoxVideo
         // 
         this.pictureBoxVideo.AccessibleDescription = null;
         this.pictureBoxVideo.AccessibleName = null;
         resources.ApplyResources( this.pictureBoxVideo, "pictureBoxVideo" );
         this.pictureBoxVideo.BackgroundImage = null;
         this.pictureBoxVideo.Font = null;
         this.pictureBoxVideo.ImageLocation = null;
         this.pictureBoxVideo.Name = "pictureBoxVideo";
         this.pictureBoxVideo.TabStop = false;
         // 
         // toolStrip1
         // 
         this.toolStrip1.AccessibleDescription = null;
         this.toolStrip1.AccessibleName = null;
         resources.ApplyResources( this.toolStrip1, "toolStrip1" );
         this.toolStrip1.BackgroundImage = null;
         this.toolStrip1.ClickThrough = true;
         this.toolStrip1.Font = null;
         this.toolStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonZoomOut,
            this.comboBoxZoom,
            this.toolStripButtonZoomIn,
            this.toolStripSeparator2,
            this.toolStripButtonFirst,
            this.toolStripButtonPrev,
            this.toolStripButtonPlay,
            this.toolStripButtonNext,
            this.toolStripButtonLast,
            this.toolStripSeparator3,
            this.toolStripButtonRepeat,
            this.toolStripSeparator1,
            this.toolStripLabelNr} );
         this.toolStrip1.Name = "toolStrip1";
         // 
         // toolStripButtonZoomOut
         // 
         this.toolStripButtonZoomOut.AccessibleDescription = null;
         this.toolStripButtonZoomOut.AccessibleName = null;
         resources.ApplyResources( this.toolStripButtonZoomOut, "toolStripButtonZoomOut" );
         this.toolStripButtonZoomOut.BackgroundImage = null;
         this.toolStripButtonZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         this.toolStripButtonZoomOut.Image = global::ObdaRa.Coach.Properties.Resources.ZoomOut;
         this.toolStripButtonZoomOut.Name = "toolStripButtonZoomOut";
         this.toolStripButtonZoomOut.Click += new System.EventHandler( this.toolStripButtonZoomOut_Click );
         // 
         // comboBoxZoom
         // 
         this.comboBoxZoom.AccessibleDescription = null;
         this.comboBoxZoom.AccessibleName = null;
         resources.ApplyResources( this.comboBoxZoom, "comboBoxZoom" );
         this.comboBoxZoom.DropDownHeight = 300;
         this.comboBoxZoom.DropDownWidth = 52;
         this.comboBoxZoom.Name = "comboBoxZoom";
         this.comboBoxZoom.Zoom = 0;
         this.comboBoxZoom.ZoomValue = 0F;
         this.comboBoxZoom.SelectedIndexChanged += new System.EventHandler( this.comboBoxZoom_SelectedIndexChanged );
         // 
         // toolStripButtonZoomIn
         // 
         this.toolStripButtonZoomIn.AccessibleDescription = null;
         this.toolStripButtonZoomIn.AccessibleName = null;
         resources.ApplyResources( this.toolStripButtonZoomIn, "toolStripButtonZoomIn" );
         this.toolStripButtonZoomIn.BackgroundImage = null;
         this.toolStripButtonZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         this.toolStripButtonZoomIn.Image = global::ObdaRa.Coach.Properties.Resources.ZoomIn;
         this.toolStripButtonZoomIn.Name = "toolStripButtonZoomIn";
         this.toolStripButtonZoomIn.Click += new System.EventHandler( this.toolStripButtonZoomIn_Click );
         // 
         // toolStripSeparator2
         // 
         this.toolStripSeparator2.AccessibleDescription = null;
         this.toolStripSeparator2.AccessibleName = null;
         resources.ApplyResources( this.toolStripSeparator2, "toolStripSeparator2" );
         this.toolStripSeparator2.Name = "toolStripSeparator2";
         // 
         // toolStripButtonFirst
         // 
         this.toolStripButtonFirst.AccessibleDescription = null;
         this.toolStripButtonFirst.AccessibleName = null;
         resources.ApplyResources( this.toolStripButtonFirst, "toolStripButtonFirst" );
         this.toolStripButtonFirst.BackgroundImage = null;
         this.toolStripButtonFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
         this.toolStripButtonFirst.Name = "toolStripButtonFirst";
         this.toolStripButtonFirst.Click += new System.EventHandler( this.toolStripButtonFirst_Click );
         // 
         // toolStripButtonPrev
         // 
         this.toolStripButtonPrev.AccessibleDescription = null;
         this.toolStripButtonPrev.AccessibleName = null;
         resources.ApplyResources( this.toolStripButtonPrev, "toolStripButtonPrev" );
         this.toolStripButtonPrev.BackgroundImage = null;
         this.toolStripButtonPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
         this.toolStripButtonPrev.Name = "toolStripButtonPrev";
         this.toolStripButtonPrev.Click += new System.EventHandler( this.toolStripButtonPrev_Click );
         // 
         // toolStripButtonPlay
         // 
         this.toolStripButtonPlay.AccessibleDescription = null;
         this.toolStripButtonPlay.AccessibleName = null;
         resources.ApplyResources( this.toolStripButtonPlay, "toolStripButtonPlay" );
         this.toolStripButtonPlay.BackgroundImage = null;
         this.toolStripButtonPlay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
         this.toolStripButtonPlay.Name = "toolStripButtonPlay";
         this.toolStripButtonPlay.Click += new System.EventHandler( this.toolStripButtonPlay_Click );
         // 
         // toolStripButtonNext
         // 
         this.toolStripButtonNext.AccessibleDescription = null;
         this.toolStripButtonNext.AccessibleName = null;
         resources.ApplyResources( this.toolStripButtonNext, "toolStripButtonNext" );
         this.toolStripButtonNext.BackgroundImage = null;
         this.toolStripButtonNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
         this.toolStripButtonNext.Name = "toolStripButtonNext";
         this.toolStripButtonNext.Click += new System.EventHandler( this.toolStripButtonNext_Click );
         // 
         // toolStripButtonLast
         // 
         this.toolStripButtonLast.AccessibleDescription = null;
         this.toolStripButtonLast.AccessibleName = null;
         resources.ApplyResources( this.toolStripButtonLast, "toolStripButtonLast" );
         this.toolStripButtonLast.BackgroundImage = null;
         this.toolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
         this.toolStripButtonLast.Name = "toolStripButtonLast";
         this.toolStripButtonLast.Click += new System.EventHandler( this.toolStripButtonLast_Click );
         // 
         // toolStripSeparator3
         // 
         this.toolStripSeparator3.AccessibleDescription = null;
         this.toolStripSeparator3.AccessibleName = null;
         resources.ApplyResources( this.toolStripSeparator3, "toolStripSeparator3" );
         this.toolStripSeparator3.Name = "toolStripSeparator3";
         // 
         // toolStripButtonRepeat
         // 
         this.toolStripButtonRepeat.AccessibleDescription = null;
         this.toolStripButtonRepeat.AccessibleName = null;
         resources.ApplyResources( this.toolStripButtonRepeat, "toolStripButtonRepeat" );
         this.toolStripButtonRepeat.BackgroundImage = null;
         this.toolStripButtonRepeat.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         this.toolStripButtonRepeat.Image = global::ObdaRa.Coach.Properties.Resources.Repeat;
         this.toolStripButtonRepeat.Name = "toolStripButtonRepeat";
         this.toolStripButtonRepeat.Click += new System.EventHandler( this.toolStripButtonRepeat_Click );
         // 
         // toolStripSeparator1
         // 
         this.toolStripSeparator1.AccessibleDescription = null;
         this.toolStripSeparator1.AccessibleName = null;
         resources.ApplyResources( this.toolStripSeparator1, "toolStripSeparator1" );
         this.toolStripSeparator1.Name = "toolStripSeparator1";
         // 
         // toolStripLabelNr
         // 
         this.toolStripLabelNr.AccessibleDescription = null;
         this.toolStripLabelNr.AccessibleName = null;
         resources.ApplyResources( this.toolStripLabelNr, "toolStripLabelNr" );
         this.toolStripLabelNr.BackgroundImage = null;
         this.toolStripLabelNr.Name = "toolStripLabelNr";
         // 
         // AnimationPreview
         // 
         this.AccessibleDescription = null;
         this.AccessibleName = null;
         resources.ApplyResources( this, "$this" );
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackgroundImage = null;
         this.Controls.Add( this.pictureBoxVideo );
         this.Controls.Add( this.toolStrip1 );
         this.DoubleBuffered = true;
         this.Font = null;
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
         this.Icon = null;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "AnimationPreview";
         this.ShowIcon = false;
         this.ShowInTaskbar = false;
         ( (System.ComponentModel.ISupportInitialize)( this.pictureBoxVideo ) ).EndInit();
         this.toolStrip1.ResumeLayout( false );
         this.toolStrip1.PerformLayout();
         this.ResumeLayout( false );
         this.PerformLayout();

      }

      #endregion

      private ObdaRa.Shared.Controls.ToolStripEx toolStrip1;
      private System.Windows.Forms.ToolStripButton toolStripButtonFirst;
      private System.Windows.Forms.ToolStripButton toolStripButtonPrev;
      private System.Windows.Forms.ToolStripButton toolStripButtonPlay;
      private System.Windows.Forms.ToolStripButton toolStripButtonNext;
      private System.Windows.Forms.ToolStripButton toolStripButtonLast;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
      private System.Windows.Forms.ToolStripLabel toolStripLabelNr;
      private System.Windows.Forms.PictureBox pictureBoxVideo;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
      private System.Windows.Forms.ToolStripButton toolStripButtonZoomOut;
      private ObdaRa.Coach.Controls.ComboBoxZoom comboBoxZoom;
      private System.Windows.Forms.ToolStripButton toolStripButtonZoomIn;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
      private System.Windows.Forms.ToolStripButton toolStripButtonRepeat;
   }
}
