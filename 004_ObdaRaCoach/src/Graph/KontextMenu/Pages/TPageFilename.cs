/*
 * Property page titled from resource UI_PageFilename_Title, whose content control is
 * TPageFilenameControl from Graph.Pages.
 */
namespace ObdaRa.Coach.Graph.KontextMenu.Pages
{
    public class TPageFilename : ObdaRa.Coach.Graph.Pages.TPage
    {
        public TPageFilename()
            : base()
        {
            Text = ObdaRa.Shared.Tools.ResMgr.GetString("UI_PageFilename_Title");
            PageControlType = typeof(ObdaRa.Coach.Graph.Pages.TPageFilenameControl);
        }
    }
}
