/*
 * Property page titled from resource UI_PageFlip_Title, shown through TPageFlipControl.
 */
namespace ObdaRa.Coach.Graph.Pages
{
    public class TPageFlip : TPage
    {
        public TPageFlip()
            : base()
        {
            Text = ObdaRa.Shared.Tools.ResMgr.GetString("UI_PageFlip_Title");
            PageControlType = typeof(TPageFlipControl);
        }
    }
}
