/*
 * Base form for document windows. It keeps its Document, builds the window title from the
 * document's ViewTitle plus an optional window number, and sets the form icon from the document's
 * node type. Init must run after m_doc is assigned, because it sets the icon and ShowTimeline from
 * the document.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms ;

using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Graph ;

namespace ObdaRa.Coach.Frame
{
	public class DocView : System.Windows.Forms.Form
    {
		private Document        m_doc;
		/// <summary>
		/// Fallback title: the form's Text as it stands right after InitializeComponent, used when
		/// the document gives an empty ViewTitle.
		/// </summary>
		private string          m_titleDef;
		/// <summary>
		/// Window number added to the title when it is above zero; 0 means no suffix.
		/// </summary>
		private int             m_numWindow;

        private System.Windows.Forms.ImageList imageListDocType;
        private System.ComponentModel.IContainer components;
        private bool m_viewContentChanged = false;
        
        /// <summary>
        /// Inidicate whether one has changed the content of the Doc Viw.
        /// </summary>
        public bool ContentChanged
        {
            get { return m_viewContentChanged; }
            set { m_viewContentChanged = value; }
        }


        /// <summary>
        /// Image index of the icon now set, or -1 before any is set; lets UpdateDocIcon skip
        /// rebuilding the icon when the node type has not changed.
        /// </summary>
        int lastDocIconIndex = -1;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        protected DocView()
        {
            Init();			
        }

		protected DocView(Document doc)
		{
			m_doc = doc;
			Init();			
		}

		private void Init()
		{
			InitializeComponent() ;

			m_titleDef  = this.Text;
			m_numWindow = 0;
			UpdateDocIcon();
			// True only when a document is present and has an Animation; the parameterless
			// constructor leaves m_doc null, so there it is false.
			ShowTimeline = m_doc != null && m_doc.Animation != null;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocView));
            this.imageListDocType = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            
            this.imageListDocType.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDocType.ImageStream")));
            this.imageListDocType.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListDocType.Images.SetKeyName(0, "");
            this.imageListDocType.Images.SetKeyName(1, "");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size ( 115, 12 ) ;
            this.Icon = ( (System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DocView";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        public virtual void InitView()
        {

        }

		private void UpdateDocIcon()
		{
			if ( m_doc == null ) return ;

			int i = -1 ;
			switch ( m_doc.NodeType )
			{
				case DocNodeType.DocExercise:          i = 0 ; break ;
				case DocNodeType.DocExerciseTemplate:  i = 1 ; break ;
				// Node types other than these two keep the current icon.
				default: return ;
			}

			if ( i == lastDocIconIndex ) return ;
			// Only an icon set here before is disposed; until then the form may show the shared default icon.
			System.Drawing.Icon oldIcon = lastDocIconIndex >= 0 ? this.Icon : null ;
			lastDocIconIndex = i ;
			
			Bitmap bitmap= imageListDocType.Images[i] as Bitmap;
			if ( !( bitmap is Bitmap ) ) return ;
			IntPtr hIcon = bitmap.GetHicon() ;
			using ( System.Drawing.Icon tmpIcon = System.Drawing.Icon.FromHandle( hIcon ) )
				this.Icon = (System.Drawing.Icon)tmpIcon.Clone() ;
			if ( !Utils.Helpers.IsMono ) DestroyIcon( hIcon ) ;
			if ( oldIcon != null ) oldIcon.Dispose() ;
		}

        /// <summary>
        /// Get the Doc object that is associated with this DocView.
        /// </summary>
		public Document Doc
		{
			get { return m_doc; }
		}

		public void UpdateTitle()
		{
			string title = "";
			if (m_doc != null) 
			{
				title = m_doc.ViewTitle;
			}
			if (title.Length == 0) 
			{
				title = m_titleDef;
			}
            // Example: ViewTitle "Task" with numWindow 2 gives "Task:2"; without a document no
            // suffix is added, even if a number was set.
            if ((m_numWindow > 0) && (null != m_doc))
			{
				title += String.Format(":{0}", m_numWindow);
			}
			this.Text = title;
			UpdateDocIcon() ;
		}

        public void UpdateTitle(int numWindow)
        {
            m_numWindow = numWindow;
            UpdateTitle();
        }

        /// <summary>
        /// Set whether to show the timeline in this view.
        /// </summary>
        public bool ShowTimeline { get; set; }
	}
}
