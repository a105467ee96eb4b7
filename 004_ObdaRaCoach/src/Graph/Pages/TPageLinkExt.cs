/*
 * Editor page tab with a localized title and TPageLinkExtControl as its page control type.
 */
using System.Text;

using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Graph.Pages
{
	public class TPageLinkExt : TPage
	{
		public TPageLinkExt()
		{
			this.Text = ResMgr.GetString("UI_PageLinkExt_Title");
            this.PageControlType = typeof(TPageLinkExtControl); 
		}
	}
}
