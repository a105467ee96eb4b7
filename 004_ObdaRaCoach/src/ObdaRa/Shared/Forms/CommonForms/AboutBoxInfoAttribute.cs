/*
 * Holds, as an assembly attribute, the text and image choices for an About dialog. The three title
 * names come through the constructor and the rest through named property arguments; strings never
 * given stay null.
 */
using System;

namespace ObdaRa.Shared.Forms.CommonForms
{
  [AttributeUsage(AttributeTargets.Assembly)]
  public class AboutBoxInfoAttribute : Attribute
  {
    public AboutBoxInfoAttribute()
    {
    }

    public AboutBoxInfoAttribute(string titleGroup, string titleNameBase, string titleNameMain)
    {
      this.titleGroup = titleGroup;
      this.titleNameBase = titleNameBase;
      this.titleNameMain = titleNameMain;
    }

    string titleGroup;
    public string TitleGroup
    {
      get { return titleGroup; }
      set { titleGroup = value; }
    }

    string titleNameBase;
    public string TitleNameBase
    {
      get { return titleNameBase; }
      set { titleNameBase = value; }
    }

    string titleNameMain;
    public string TitleNameMain
    {
      get { return titleNameMain; }
      set { titleNameMain = value; }
    }

    string titlePackage;
    public string TitlePackage
    {
      get { return titlePackage; }
      set { titlePackage = value; }
    }

    string titleModule;
    public string TitleModule
    {
      get { return titleModule; }
      set { titleModule = value; }
    }

    /// <summary>
    /// Three states: -1 means never assigned, 1 means show and 0 means hide. Only the ShowCopyright
    /// setter moves it out of -1.
    /// </summary>
    int showCopyright = -1;
    public bool ShowCopyright
    {
      // An unassigned value reads as true, because -1 is not 0, so callers need ShowCopyrightSet
      // to tell that default from an explicit true.
      get { return showCopyright != 0; }
      set { showCopyright = (value ? 1 : 0); }
    }
    public bool ShowCopyrightSet
    {
      // True once ShowCopyright has been assigned, whether to true or to false.
      get { return showCopyright >= 0; }
    }

    string imageCatalogRes;
    public string ImageCatalogRes
    {
      get { return imageCatalogRes; }
      set { imageCatalogRes = value; }
    }

    string imageCatalogFile;
    public string ImageCatalogFile
    {
      get { return imageCatalogFile; }
      set { imageCatalogFile = value; }
    }
  }
}
