/*
 * Editor page tab with a localized title and TPageSymbolControl as its page control type.
 */
using System.Text;

using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Graph.Pages
{
	public class TPageSymbol : TPage
	{
		public TPageSymbol()
		{
			this.Text = ResMgr.GetString("UI_PageSymbol_Title");
            this.PageControlType = typeof(TPageSymbolControl);
		}
	}
}
