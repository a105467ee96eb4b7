/*
 * Property page for line attributes. Its constructor only sets the localized tab title and records
 * TPageLineControl as the PageControlType, adding no other state or behaviour to the TPage base.
 */
using System.Windows.Forms;

using ObdaRa.Shared.Tools;

using ObdaRa.Coach.Graph.KontextMenu.PageControls;

using ObdaRa.Coach.Animator.Options;
using ObdaRa.Coach.Animator.Options.RenderOptions;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Update;
using ObdaRa.Utils.PseudoContainer;
using ObdaRa.Coach.Graph.KontextMenu;
using ObdaRa.Coach.Animator.Options.RenderOptions.Animation;
using ObdaRa.Coach.Animator.Animations;
using ObdaRa.Coach.Controls;

using ObdaRa.Coach.Commands;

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
