/*
 * Settings page for transparency that takes its title from a resource string and names the control
 * type that shows it.
 */
using System.Text;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Graph.Pages
{
	public class TPageTransparency	: TPage
	{
		public TPageTransparency() : base()
		{
			Text = ResMgr.GetString("UI_PageTransparency_Title");
			this.PageControlType = typeof (TPageTransparencyControl);
		}
	}
}
