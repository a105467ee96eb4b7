/*
 * Property page for a graphic's size; the constructor only sets the localized tab title and sets
 * TPageSizeControl as its PageControlType.
 */
using System.Windows.Forms;


using ObdaRa.Shared.Tools;

using ObdaRa.Coach.Graph.KontextMenu.PageControls;

using ObdaRa.Coach.Options;

namespace ObdaRa.Coach.Graph.Pages
{
	/// <summary>
	/// Summary description for TPage_Size.
	/// </summary>
	public class TPageSize : TPage
	{
		public TPageSize()
		{
			this.Text = ResMgr.GetString("UI_PageSize_Title");
			this.PageControlType = typeof(TPageSizeControl);
		}
	}
}
