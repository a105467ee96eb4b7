/*
 * Two property pages, one for labels and one for colours, each setting a localized tab title and
 * naming the control type that supplies its content.
 */
using ObdaRa.Coach.Line;

namespace ObdaRa.Coach.Graph.Pages
{
	/// <summary>
	/// Summary description for CPageLabel.
	/// </summary>
	public class TPageLabel : TPage
	{
        public TPageLabel()
        {
            Text = ObdaRa.Shared.Tools.ResMgr.GetString("UI_PageLabel_Title");
            PageControlType = typeof(TPageLabelControl);
        }
    }

	/// <summary>
	/// Summary description for CPageColor.
	/// </summary>
	public class TPageColor : TPage, ITabPageProperties
	{
		#region Methods
        public TPageColor()
        {
            Text = ObdaRa.Shared.Tools.ResMgr.GetString("UI_PageColor_Title");
            PageControlType = typeof(TPageColorControl);
        }
        #endregion
    }
}
