/*
 * Prints the canvas as a grid of pages sized by the document's margin bounds, and skips pages that
 * hold nothing to print. OnBeginPrint takes the page settings, counts the pages needed in each
 * direction and finds the first non-empty page. Each OnPrintPage renders the prepared page at a
 * 300 by 300 resolution into the margin bounds, then calls NextPage to prepare the following one.
 * Printing is cancelled when no print settings are available.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Collections.Generic;

using ObdaRa.Coach;
using ObdaRa.Coach.Drawing;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Graph.Pages;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc
{
  public class CAPrintDocument : PrintDocument
  {
    #region Fields

    private GraphView view;
    private DrawTarget target;

    private Rectangle pageBounds;
    private PointF printResolution;
    private Rectangle pageRectAct;
    private List<GraphItem> printItems;
    private int countPagesHorizontal;
    private int countPagesVertical;
    private int curPageHorizontal;
    private int curPageVertical;

    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public CAPrintDocument(GraphView view, DrawTarget target)
    {
      this.view = view;
      this.target = target;
      DocumentName = view.Doc.Title;
    }

    protected override void OnBeginPrint(PrintEventArgs e)
    {
      PrintDocument printDocFromSettings = view.Doc.PageSettings.GetPrintDoc();
      if (printDocFromSettings == null)
      {
        e.Cancel = true;
        System.Diagnostics.Trace.WriteLine("Canceled Printing !!!");
        return;
      }

      DefaultPageSettings = printDocFromSettings.DefaultPageSettings;
      Size sizeWorld = DrawMetrics.FromActiveView.Device2World(view.Canvas.Size);

      pageBounds = view.Doc.PageSettings.GetMarginBounds();
      printResolution = new PointF(300, 300);

      // Counts round up: a canvas 2500 units wide with pages 1000 wide needs 2 full pages plus one
      // for the 500 left, so 3.
      countPagesHorizontal = sizeWorld.Width / pageBounds.Width;
      if ((sizeWorld.Width % pageBounds.Width) != 0) countPagesHorizontal++;
      countPagesVertical = sizeWorld.Height / pageBounds.Height;
      if ((sizeWorld.Height % pageBounds.Height) != 0) countPagesVertical++;

      // Starting at -1 lets the first increment in NextPage land on column 0.
      curPageHorizontal = -1;
      curPageVertical = 0;
      NextPage();
    }

    private bool NextPage()
    {
      // Walks row by row from the column after the current one, resetting the column to 0 at each
      // new row, and keeps the first page that has items.
      for (curPageHorizontal++; curPageVertical < countPagesVertical; curPageVertical++)
      {
        for (; curPageHorizontal < countPagesHorizontal; curPageHorizontal++)
        {
          pageRectAct = new Rectangle(curPageHorizontal * pageBounds.Width, curPageVertical * pageBounds.Height, pageBounds.Width, pageBounds.Height);
          printItems = view.GetPixelDataOnPage(pageRectAct);
          if (printItems.Count > 0)
            return true;

          printItems = null;
        }
        curPageHorizontal = 0;
      }
      return false;
    }

    protected override void OnPrintPage(PrintPageEventArgs e)
    {
      // printItems is null only when no page held items, so that sole call draws nothing and ends
      // the job.
      if (printItems != null)
      {
        using (Image image = view.CreatePrintImage(pageRectAct, printItems, printResolution, target))
        {
          e.Graphics.DrawImage(image, pageBounds);
        }
      }

      e.HasMorePages = NextPage();
      base.OnPrintPage(e);
    }
  }
}
