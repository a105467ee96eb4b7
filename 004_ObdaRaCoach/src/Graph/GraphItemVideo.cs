/*
 * Places a video on a drawing as a resizable, aspect-locked item whose playback settings travel
 * with the document. The fields hold the file reference, a cached preview and timing values, and
 * serialization stores them with the bounds, turning flags into 0 or 1 and the rate into
 * hundredths. File names pass through IDocEnv translation whenever a document environment is
 * supplied. OnDraw shows the cached preview or a black box, and Render uses a dedicated video
 * render item for HTML export.
 */
namespace ObdaRa.Coach.Graph
{
	using System;
    using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Drawing;
	using ObdaRa.Coach.Doc;
	using ObdaRa.Coach.Rendering;
	using ObdaRa.Coach.Graph;
	using ObdaRa.Coach.Graph.Pages;
	using ObdaRa.Coach.Drawing;

	[Serializable]
	public class GraphItemVideo : GraphItem 
	{
        string m_filename;
        /// <summary>
        /// Cached frame drawn by OnDraw; PreviewTime clears it whenever the preview position
        /// changes.
        /// </summary>
        Image m_previewImage;
        bool m_deinterlace = true;
        bool m_repeat = true;
        double m_rate = 1.0;
        long m_tmStart = 0;
        long m_tmStop = -1;
        long m_tmPreview = 0;

        public GraphItemVideo()
            : base() 
        {
        }

        /// <summary>
        /// Video items cannot form or join groups, and resizing them keeps their aspect ratio.
        /// </summary>
        protected override void InitFlags()
        {
            base.InitFlags();
            m_canBeGroup = false;
            m_keepAspectRatio = true;
            m_allowGroup = false;
            m_allowResize = true;
        }

        public bool HasValidVideo
        {
            get
            {
                return true;
            }
        }

        public string URL
        {
            get { return m_filename; }
            set { m_filename = value; }
        }

        public System.Drawing.Image PreviewImage
		{
			get { return m_previewImage; }
			set { m_previewImage = value; }
		}

        public bool Deinterlace
        {
            get { return m_deinterlace; }
            set { m_deinterlace = value; }
        }
		
        public bool PlaybackRepeat
		{
			get { return m_repeat; }
			set { m_repeat = value; }
		}
		
        public double PlaybackRate
		{
			get { return m_rate; }
			set { m_rate = value; }
		}

        public long PlaybackStartTime
		{
			get { return m_tmStart; }
			set { m_tmStart = value; }
		}

        public long PlaybackStopTime
		{
			get { return m_tmStop; }
			set { m_tmStop = value; }
		}

        public long PreviewTime
		{
			get { return m_tmPreview; }
			// Setting the same time keeps the cached image, while any new time drops it so the
			// next draw calls InitPreviewImage again.
			set 
			{ 
				if (m_tmPreview != value)
				{
					m_previewImage = null;
					m_tmPreview = value;
				}
			}
		}

        public override bool SupportsAnimation
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Adds the video settings page only when the base returns a non-empty list, appending it
        /// to that list.
        /// </summary>
        public override List<Type> ItemPanels
        {
            get
            {
                List<Type> panels = base.ItemPanels;
                if (panels != null && panels.Count > 0)
                {
                    panels.Add(typeof(TPageVideo));
                }
                return panels;
            }
        }

        public void InitPreviewImage()
        {
        }

        protected override void OnDraw(DrawContext d)
        {
            if (m_previewImage == null)
            {
                InitPreviewImage();
            }

            // The image is stretched into the unrotated bounds; without a preview the area is
            // filled black.
            Rectangle r = this.BoundingRectNoneRotated;

            if (PreviewImage != null)
            {
                d.Graphics.DrawImage(PreviewImage, r);
            }
            else
            {
                d.Graphics.FillRectangle(System.Drawing.Brushes.Black, r);
            }
        }

        /// <summary>
        /// Restores the bounds and settings written by OnGetObjectData; the stored file name goes
        /// through TranslateFileName when the streaming context carries an IDocEnv.
        /// </summary>
        protected GraphItemVideo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            DeserializeBounds(info);
            string file = info.GetString("filename");
            IDocEnv env = context.Context as IDocEnv;
            if (env != null)
            {
                file = env.TranslateFileName(file);
            }
            this.URL = file;

            m_deinterlace = (info.GetInt32("deinterlace") != 0);
            // The rate is stored as an int of hundredths, so 125 reads back as 1.25.
            m_rate = (info.GetInt32("rate")) / 100.0;
            m_repeat = (info.GetInt32("repeat") != 0);

            m_tmPreview = info.GetInt64("tm_preview");
            m_tmStart = info.GetInt64("tm_start");
            m_tmStop = info.GetInt64("tm_stop");
        }

	    protected override void OnGetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.OnGetObjectData (info, context);
            SerializeBounds(info);
            string file = this.URL;
            IDocEnv env = context.Context as IDocEnv;
            if (env != null)
            {
                file = env.TranslateFileName(file);
            }
            info.AddValue("filename", file);
            info.AddValue("deinterlace", m_deinterlace ? 1 : 0);
            // Rounds to hundredths: 1.25 stores 125, while 0.333 stores 33 and reads back as
            // 0.33.
            info.AddValue("rate", (int)Math.Round(m_rate * 100.0));
            info.AddValue("repeat", m_repeat ? 1 : 0);
            info.AddValue("tm_preview", m_tmPreview);
            info.AddValue("tm_start", m_tmStart);
            info.AddValue("tm_stop", m_tmStop);
		}

        /// <summary>
        /// Besides the base data, the URL is set as plain text, so a text paste yields the file
        /// reference.
        /// </summary>
        public override void SetClipBoardData(System.Windows.Forms.IDataObject dataObject)
        {
            base.SetClipBoardData(dataObject);
            dataObject.SetData(System.Windows.Forms.DataFormats.Text, this.URL);
        }

        /// <summary>
        /// The URL is translated before the base class handles the rest of the item.
        /// </summary>
        protected override void OnTranslateDocEnv(IDocEnv docEnv)
        {
            this.URL = docEnv.TranslateFileName(this.URL);
            base.OnTranslateDocEnv(docEnv);
        }

        public override RenderItem Render(RenderItem renderParent, RenderTarget renderTarget)
	    {
		    RenderItem renderItem = null;
            // HTML export takes a video render item from the parent and fills it with this item's
            // data, graphics and children; every other target uses the base rendering.
            if (renderTarget == RenderTarget.HTML)
            {
                RenderItemVideo renderItemVideo = renderParent.GetVideoItem();
                InitRenderItem(renderItemVideo);
                RenderGraphics(renderItemVideo);
                RenderChildren(renderItemVideo, renderTarget);
                renderItem = renderItemVideo;
            }
            else
            {
                renderItem = base.Render(renderParent, renderTarget);
            }
		    return renderItem;
	    }
    }
}
