/*
 * Builds a composite line from two child lines and assigns it to a GraphItemLine as its GraphLine.
 * One child is a plain polyline; the other is a curved wave line with decorations, width and
 * colour set.
 */
using System;
using System.Drawing;

using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Line;

namespace ObdaRa.Coach.Graph.GraphItemUnitTests
{
  public class TestGraphItemLine 
  {
    public TestGraphItemLine()
    {

    }


    public void TestSerialize()
    {
      Line.Line line1 = new Line.Line();
      line1.Coord.AddPoint(new Point(0, 0));
      line1.Coord.AddPoint(new Point(50, 0));
      line1.Coord.AddPoint(new Point(100, 50));

      Line.Line line2 = new Line.Line();
      // Starts at (100, 50), the last point of line1, so the two children meet end to start.
      line2.Coord.AddPoint(new Point(100, 50));
      line2.Coord.AddPoint(new Point(110, 1));
      line2.Coord.AddPoint(new Point(120, 100));
      line2.Coord.AddPoint(new Point(620, 300));
      line2.Coord.AddPoint(new Point(660, 310));
      line2.StartDeco.Deco = LnDeco.Diamond;
      line2.EndDeco.Deco = LnDeco.Arrow;
      line2.Style.Style = LnStyle.Wave ;
      line2.Style.Props.SetValue(LnProps.Width, 4);
      line2.Style.Props.SetValue(LnProps.Color, Color.Red);
      line2.Type.Type = LnType.Curve;

      // No points are added to line3 itself; it only groups the two children.
      Line.Line line3 = new Line.Line();
      line3.AddChildLine(line1);
      line3.AddChildLine(line2);

      GraphItemLine graphLine = new GraphItemLine();
      graphLine.GraphLine = line3;
    }
  }
}
