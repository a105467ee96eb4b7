/*
 * Property page titled from resource UI_PageCategory_Title, shown through TPageCategoryControl.
 */
namespace ObdaRa.Coach.Graph.Pages
{
    public class TPageCategory : TPage
    {
        public TPageCategory()
            : base()
        {
            Text = ObdaRa.Shared.Tools.ResMgr.GetString("UI_PageCategory_Title");
            PageControlType = typeof(TPageCategoryControl);
        }
    }
}
