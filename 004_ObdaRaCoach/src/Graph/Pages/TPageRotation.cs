/*
 * A tab page whose title comes from resources and whose inner control is a TPageRotationControl.
 */
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Graph.Pages
{
    public class TPageRotation : TPage
    {

        #region Constructor

        public TPageRotation()
        {
            this.Text = ResMgr.GetString("UI_PageRotation_Title");

            this.PageControlType = typeof(TPageRotationControl);
        }

        #endregion

    }
}
