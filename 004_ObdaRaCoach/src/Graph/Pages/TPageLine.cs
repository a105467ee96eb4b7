/*
 * Property page for line attributes. Its constructor only sets the localized tab title and records
 * TPageLineControl as the PageControlType, adding no other state or behaviour to the TPage base.
 */
using System.Windows.Forms;

using ObdaRa.Shared.Tools;

using ObdaRa.Coach.Graph.KontextMenu.PageControls;

using ObdaRa.Coach.Options;
using ObdaRa.Coach.Graph.KontextMenu;
using ObdaRa.Coach.Controls;


namespace ObdaRa.Coach.Graph.Pages
{
	/// <summary>
	/// Zeigt den Reiter für die Linienattribute an.
	/// </summary>
	public class TPageLine : TPage
	{
		

		public TPageLine()
		{
			this.Text = ResMgr.GetString("UI_PageLine_Title");
			PageControlType = typeof (TPageLineControl);
		}
	}
}
