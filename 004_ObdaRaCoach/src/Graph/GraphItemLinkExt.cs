/*
 * Shows a link to an external file or URL as the system icon for that target, and opens the target
 * in its associated application when the item's action runs. Setting URL clears the cached icon
 * and extracts a new one, so the drawn icon follows the current target. Serialization writes the
 * bounds and the file name passed through the document environment's TranslateFileName, and the
 * deserializing constructor reads them back the same way before assigning URL. For HTML output the
 * item becomes a link element carrying the URL; other targets use the base rendering.
 * GraphItemExtDoc derives from it and adds no members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using ObdaRa.Coach.Graph.Pages;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Controls;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Rendering;
using ObdaRa.Coach.Frame;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Graph
{
	/// <summary>
	/// Summary description for GraphItemLinkExt.
	/// </summary>
	[Serializable] public class GraphItemLinkExt : GraphItemLink
	{
        private string _url;
        /// <summary>
        /// Cached icon bitmap. It stays null when extraction fails, and then OnDraw draws nothing.
        /// </summary>
        private Bitmap _sysIcon = null;
       
        #region Constructors
        public GraphItemLinkExt()
		{
		}
        #endregion

        public override List<Type> ItemPanels
        {
            get
            {
                List<Type> pages = base.ItemPanels;
                // The link page is added only when the base class returns a non-empty page list.
                if (pages != null && pages.Count > 0)
                {
                    pages.Add(typeof(TPageLinkExt));
                }
                return pages;
            }
        }

        // General serialization
        protected GraphItemLinkExt(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {   // Serialize our bounds - not properly set by GraphItem class.
            DeserializeBounds(info);

            // serialize filename
            string urlFile = info.GetString("filename");
            // When the streaming context carries no document environment, the stored file name is
            // used as it is.
            IDocEnv docEnv = context.Context as IDocEnv;
            if (docEnv != null)
            {   // resolve our filename
                urlFile = docEnv.TranslateFileName(urlFile);
            }

            URL = urlFile;
            // Serialize type of external document
            int nExtDoc = info.GetInt32("type_extdoc");
        }

        protected override void OnGetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.OnGetObjectData(info, context);
            // Serialize our bounds - not properly set by GraphItem class.
            SerializeBounds(info);

            // serialize filename
            string urlFile = URL;
            IDocEnv docEnv = context.Context as IDocEnv;
            if (docEnv != null)
            {   // make our filename relative
                urlFile = docEnv.TranslateFileName(urlFile);
            }
            info.AddValue("filename", urlFile);

            // Serialize type of external document
            info.AddValue("type_extdoc", 0);
        }

        /// <summary>
        /// Link items are fixed-size icons: no resizing, grouping or acting as a group.
        /// </summary>
        protected override void InitFlags()
        {	// same as rectangle bounds
            base.InitFlags();
            m_canBeGroup     = false;
            m_keepAspectRatio = true;
            m_allowGroup = false;
            m_allowResize = false;
        }

        #region Public Properties
        public string URL
        {
            get { return _url; }
            set
            {
                _url = value;
                // Clearing the cache first is needed, because GetSysIcon extracts a new icon only
                // when the cache is null; otherwise the old target's icon would stay.
                _sysIcon = null;
                _sysIcon = GetSysIcon();
            }
        }
        #endregion Public Properties

        Bitmap GetSysIcon()
        {
            if (_sysIcon == null)
            {
                try
                {
                    // Extract an icon for the link
                    Icon extractedIcon = ObdaRa.Coach.Controls.ExtractIcons.GetIcon(URL, false);
                    // Convert the icon into a 32x32 bitmap
                    _sysIcon = ObdaRa.Coach.Controls.ExtractIcons.GetIconOrError(extractedIcon).ToBitmap();
                    // ToBitmap produces a separate bitmap, so the extracted icon can be disposed
                    // once it has been converted.
                    if (extractedIcon != null) extractedIcon.Dispose();
                }
                catch
                {
                }
            }
            return _sysIcon;
        }

		protected override void OnDraw(DrawContext d)
		{
			// The icon is stretched over the unrotated bounds.
			Rectangle rcDraw = BoundingRectNoneRotated;

            if (_sysIcon != null)
            {
                d.Graphics.DrawImage(_sysIcon, rcDraw);
            }
		}

		public override void DrawHandles(DrawContext d)
		{
			base.DrawHandles(d);
            using (Pen pen = new Pen(SystemColors.ControlText))
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                // A dotted rectangle in device coordinates is drawn around the bounds after the
                // base handles.
                Rectangle rSelect = DrawMetrics.FromActiveView.World2Device(BoundingRect);
                d.Graphics.DrawRectangle(pen, rSelect);
            }
		}

		public override void Action()
		{
            try
            {
                // Under Mono the target is handed to xdg-open instead of being started as a
                // process.
                if (Utils.Helpers.IsMono)
                {
                    Utils.Helpers.XdgOpen(URL);
                    return;
                }
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = URL;
                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                startInfo.CreateNoWindow = false;
                // Disposing the Process object only releases it; the started application keeps
                // running. Any exception shows a message naming the URL.
                using (Process Inst = new Process())
                {
                    Inst.StartInfo = startInfo;
                    Inst.Start();
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ResMgr.GetString("Messages_LinkExt_NoAppAssociated", URL));
            }
        }

        public override void SetClipBoardData(System.Windows.Forms.IDataObject dataObject)
		{
			base.SetClipBoardData(dataObject);
            // The URL is also placed on the clipboard as plain text, next to the base data.
            dataObject.SetData(System.Windows.Forms.DataFormats.Text, URL);
        }

        protected override void OnTranslateDocEnv(IDocEnv docEnv)
		{
            URL = docEnv.TranslateFileName(URL);
            using (Stream stm = docEnv.TranslateFileNameToStream(URL))
            {
            }
            base.OnTranslateDocEnv(docEnv);
		}

        public override RenderItem Render(RenderItem renderParent, RenderTarget renderTarget)
        {
            RenderItem item = null;
            // Only HTML output becomes a link item built from this item's graphics and children.
            if (renderTarget != RenderTarget.HTML)
            {
                item = base.Render(renderParent, renderTarget);
            }
            else
            {
                RenderItemLink link = renderParent.GetLinkItem();
                InitRenderItem(link);
                RenderGraphics(link);
                RenderChildren(link, renderTarget);
                link.SetLink(URL);
                item = link;
            }
            return item;
        }
    }

	/// <summary>
	/// Summary description for GraphItemExtDoc.
	/// </summary>
	[Serializable] public class GraphItemExtDoc : GraphItemLinkExt
	{
		public GraphItemExtDoc() { }
	}
}
