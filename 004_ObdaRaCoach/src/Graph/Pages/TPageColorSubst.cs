/*
 * A page whose title is a localized resource string and whose content control type is
 * TPageColorSubstControl.
 */
using ObdaRa.Shared.Tools;


namespace ObdaRa.Coach.Graph.Pages
{
  public class TPageColorSubst : TPage
  {
    public TPageColorSubst()
    {
      Text = ResMgr.GetString("UI_PageColorSubst_Title");
      PageControlType = typeof(TPageColorSubstControl);
    } 
  } // class TPageColorSubst
} // namespace ObdaRa.Coach.Graph.Pages
