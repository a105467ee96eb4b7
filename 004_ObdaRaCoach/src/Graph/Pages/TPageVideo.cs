/*
 * Declares a page type that shows video: it sets a localized title and names the control type the
 * page hosts.
 */
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using ObdaRa.Coach.Options;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Graph.Pages
{
    /// <summary>
    /// A Page that contains a Video Widget
    /// </summary>
    public class TPageVideo : TPage
    {
        /// <summary>
        /// Constructs a Video Widget
        /// </summary>
        public TPageVideo()
        {
            this.Text = ObdaRa.Shared.Tools.ResMgr.GetString("UI_PageVideo_Title");
            // The page records the control's type, not an instance of it.
            PageControlType = typeof(TPageVideoControl);
        }
    }
}
