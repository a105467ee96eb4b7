  /*
   * Converts values between the device and world coordinates of a Graphics object, scales shapes
   * by a zoom factor, converts twips and graphics units, and decides when to hide decorations at
   * small zoom. FromGraphics, FromView and FromActiveView all hand out one shared DrawMetrics.
   * Each call rebinds that instance to the newest Graphics, so every holder sees that Graphics
   * from then on. The instance conversions go through the world transform of m_graphics. The
   * scaling helpers only multiply or divide by the zoom they are given. The static ConvertUnit
   * methods need no Graphics, because they pass every value through inches.
   */
  using System;
using System.Drawing;
using System.Drawing.Drawing2D ;
using ObdaRa.Coach.Frame ;
using System.Windows.Forms;

namespace ObdaRa.Coach.Drawing
{
	public class DrawMetrics
	{
    #region Felder
    /// <summary>
    /// Einheitskonversionsfaktoraus us System.Drawing.Graphics
    /// </summary>
    public static int ConvertUnitDPI=96;
    /// <summary>
    /// Graphics that every instance conversion transforms through. Each FromGraphics call replaces
    /// it.
    /// </summary>
    protected Graphics m_graphics;
    /// <summary>
    /// kleinste Vergrößerung, bei die Dekorationen ausgeblendet werden sollen
    /// </summary>
    private float fSmallZoomFactor; 
    /// <summary>
    /// gibt an, ob Dekorationen bei kleinster Zoomstuffe ausgeblendet werden sollen, um Zeitzukürzen 
    /// </summary>
    private bool  bSmallZoomHideDeco; 
    /// <summary>
    /// gemeinsam genutzte Instanz
    /// </summary>
    private static DrawMetrics metrics;

    #endregion
    #region static Methode
    /// <summary>
    /// stellt DrawMetric zur verfügung, sollte von den block der übergebenen Grafik kommen
    /// </summary>
    /// <param name="graphics"></param>
    /// <returns></returns>
    public static DrawMetrics FromGraphics(Graphics graphics)
    {
      // A null Graphics returns null and leaves the shared instance bound to its previous
      // Graphics.
      if (graphics != null)
      {
        // The instance is created only once. Later calls just swap the Graphics, so
        // SmallZoomHideDeco and SmallZoomFactor keep their values across views.
        if (metrics == null)
          metrics = new DrawMetrics(graphics);
        else
          metrics.m_graphics = graphics;
        return metrics;
      }
      else
        return null;
    }
    /// <summary>
    /// Liefert Skalierungsfaktor aus dem Grafikobjekt der übergebenen View
    /// </summary>
    /// <param name="view">übergebene View</param>
    /// <returns>DrawMetric-Objekte, wenn Grafik vorhanden ist, sonst null</returns>
    public static DrawMetrics  FromView(GraphView view)
    {
      if (view != null)
        return FromGraphics(view.GetGraphics);
      return null;
    }
    /// <summary>
    /// Liefert Skalierungsfaktor aus dem Grafikobjekt der aktuellen View
    /// </summary>
    public static DrawMetrics FromActiveView
    {
      get
      {
        // Returns null when no view is active, and otherwise whatever FromView returns for the
        // active view.
        if (AppData.ViewAct!=null )
          return FromView(AppData.ViewAct) ;
       return null ;
      }
    }
    #endregion
    #region Konstruktion

    private DrawMetrics(Graphics graphics)
    { 
      m_graphics =graphics ;
      // By default decorations stay visible until SmallZoomHideDeco is switched on. After that
      // they are hidden once the ratio checked in IsHideDeco drops to 0.3 or below.
      fSmallZoomFactor=0.3f;//vorgabe
      bSmallZoomHideDeco=false;//vorgabe

    }
    #endregion
 
    /// <summary>
    /// bestimmt, ob der Metzersatz eine bestimmte Vergrößerung erreicht hat
    /// </summary>
    /// <param name="graphics">aktuelle Grafik</param>
    /// <returns>true, wenn Mindestvergößerung erreicht</returns>
    public bool IsHideDeco(Graphics graphics )
    {
      // While hiding is switched off, the zoom is never checked.
      if ( ! bSmallZoomHideDeco)
        return false ;

      // width is the device X of world point (100,0) under m_graphics. The pt below becomes the
      // world X of device point (100,100) under the Graphics passed in.
      float width=this.World2Device(100.0f);//umrechnen
      PointF[] pt =new PointF[1];
      pt[0]=new PointF(100.0f,100.0f);
      // For example, width 30 and a transformed X of 100 give a ratio of 0.3, which returns true
      // with the default factor. Any larger ratio returns false.
      graphics.TransformPoints(CoordinateSpace.World,CoordinateSpace.Device,pt);
      
      //bei  vorgegebenen Vergrößerungsfaktor ausblenden
      if ( width /pt[0].X <= fSmallZoomFactor)
        return true ;
      return false ;
    }
    #region Skalierte Form umwandeln
    /// <summary>
    /// Erzeugt unskalierte Rechteck der übergebenen Vergrößerung
    /// </summary>
    /// <param name="rect">Rechteck</param>
        /// <param name="zoom">Vergrößerungsfaktor</param>
    /// <returns></returns>
    public Rectangle UnscaledRectangle(Rectangle rect,float zoom)
    {
    // Divides each field by zoom and adds 0.5 before the int cast. With zoom 2, X 5 becomes
    // (int)(2.5+0.5)=3. The cast truncates toward zero, so this rounds to nearest only for
    // non-negative results, and zoom must be non-zero.
    return new Rectangle ((int)(rect.X/zoom+0.5) ,(int)(rect.Y/zoom+0.5),
      (int)(rect.Width/zoom+0.5), (int)(rect.Height/zoom+0.5));
    }
    /// <summary>
    /// Erzeugt skalierte Rechteck der übergebenen Vergrößerung
    /// </summary>
    /// <param name="rect">Rechteck</param>
    /// <param name="zoom">Vergrößerung</param>
    /// <returns></returns>
    public Rectangle ScaledRectangle(Rectangle rect,float zoom)
    {
      // Each field is rounded on its own, so edges can drift. With zoom 1.5, X 1 becomes 2 and
      // width 7 becomes (int)(10.5+0.5)=11, so the right edge lands at 13 instead of 12.
      return new Rectangle ((int)(rect.X*zoom+0.5) ,(int)(rect.Y*zoom+0.5),
        (int)(rect.Width*zoom+0.5), (int)(rect.Height*zoom+0.5));
    }
    /// <summary>
    /// Skalierte Bildbereich der übergebenen Vergrößerung
    /// </summary>
    /// <param name="reg"></param>
    /// <param name="zoom"></param>
    /// <returns></returns>
    public Region ScaledRegion(Region reg,float zoom)
    {
      // Starts from the identity matrix so that only the scale applies and the origin stays fixed.
      Matrix mx =new Matrix(1.0f,0.0f,0.0f,1.0f,0.0f,0.0f);
      mx.Scale(zoom,zoom);
      // Transform changes the passed Region itself, so the returned object is the argument, now
      // scaled.
      reg.Transform(mx);

      return reg;
    }
    /// <summary>
    /// Unskalierte Punkt der übergebenen Vergrößerung
    /// </summary>
    /// <param name="pt"></param>
    /// <param name="zoom"></param>
    /// <returns></returns>
    public Point UnscaledPoint(Point pt,float zoom)
    {
      return new Point ((int)(pt.X/zoom+0.5),
       (int)(pt.Y/zoom+0.5));
    }
    /// <summary>
    /// Skalierte Punkt der übergebenen Vergrößerung
    /// </summary>
    /// <param name="pt"></param>
    /// <param name="zoom"></param>
    /// <returns></returns>
    public Point ScaledPoint(Point pt,float zoom)
    {
      // With zoom 0.5, the point (3,4) becomes (2,2), since both 1.5+0.5 and 2+0.5 truncate to 2.
      return new Point ((int)(pt.X*zoom+0.5),
       (int)(pt.Y*zoom+0.5));
    }
    #endregion

    #region Konvertierung
    #region Grafik<=>Grafik
    /// <summary>
    /// Aktiviert Dekorationsausblendung bei Erreichen der Mindestvergößerung
    /// </summary>
    /// <param name="value">boolscher Wert</param>
    public bool SmallZoomHideDeco 
    {
      set 
      {
        bSmallZoomHideDeco= value;
      }
      get
      {
        return bSmallZoomHideDeco  ;
      }
    }
    /// <summary>
    /// kleine Vergrößerung, bei der Dekoration ausgeblendet werden sollen
    /// </summary>
    /// <param name="value">Schwellenwert</param>
    public float SmallZoomFactor 
    {
      // IsHideDeco compares its ratio against this value, and ratios at or below it hide
      // decorations.
      set 
      {
        fSmallZoomFactor= value;
      }
      get
      {
        return fSmallZoomFactor;
      }
    }
    /// <summary>
    /// Maps points between the world and device space of m_graphics. Under Mono the Graphics'
    /// own TransformPoints leaves the points as they are (libgdiplus does not implement it), so
    /// there the world transform is applied directly.
    /// </summary>
    private void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] pts)
    {
      if (!Utils.Helpers.IsMono)
      {
        m_graphics.TransformPoints(destSpace, srcSpace, pts);
        return;
      }
      using (Matrix matrix = GetWorldTransform(destSpace))
        matrix.TransformPoints(pts);
    }

    private void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, Point[] pts)
    {
      if (!Utils.Helpers.IsMono)
      {
        m_graphics.TransformPoints(destSpace, srcSpace, pts);
        return;
      }
      using (Matrix matrix = GetWorldTransform(destSpace))
        matrix.TransformPoints(pts);
    }

    /// <summary>The world transform of m_graphics, inverted when it maps to the world.</summary>
    private Matrix GetWorldTransform(CoordinateSpace destSpace)
    {
      Matrix matrix = m_graphics.Transform;
      if (destSpace == CoordinateSpace.World)
        matrix.Invert();
      return matrix;
    }

    /// <summary>
    /// Umrechung Float Werte zu World Koordinaten
    /// </summary>
    /// <param name="fValue"></param>
    /// <returns></returns>
    public  float Device2World(float fValue)
    {
      // Converts the point (fValue, 0) and keeps only X. Any translation in the transform is
      // therefore included, and with an offset the result is a position rather than a pure length.
      return this.Device2World(new PointF(fValue,0.0f)).X;
    }
    /// <summary>
    /// Umrechung Float Werte zu Device Koordinaten
    /// </summary>
    /// <param name="fValue"></param>
    /// <returns></returns>
    public  float World2Device(float fValue)
    {
      // Works the same way in the other direction and depends on translation in the same way.
      return this.World2Device(new PointF(fValue,0.0f)).X;
    }
    /// <summary>
    /// Umrechung Integer Werte zu World Koordinaten
    /// </summary>
    /// <param name="iValue"></param>
    /// <returns></returns>
    public  int Device2World(int iValue)
    {
      // Integer version of the same approach, going through the Point overload of TransformPoints
      // so the result stays in whole units.
      return  this.Device2World(new Point(iValue,0)).X;
    }
    /// <summary>
    /// Umrechung Integer Werte zu Device Koordinaten
    /// </summary>
    /// <param name="iValue"></param>
    /// <returns></returns>
    public  int World2Device(int iValue)
    {
      return this.World2Device(new Point(iValue,0)).X;
    }
    /// <summary>
    /// Umrechung Größenobjekt zu Device Koordinaten
    /// </summary>
    /// <param name="sValue"></param>
    /// <returns></returns>
    public  Size World2Device(Size sValue)
    {
      // The size is transformed as if it were a point, so translation shifts it as well. It comes
      // out as a plain scaled size only when the transform has no offset.
      Point pt = World2Device(new Point(sValue.Width,sValue.Height));
     return new  Size(pt.X,pt.Y);
    }
    /// <summary>
    /// Umrechung Größenobjekt zu World Koordinaten
    /// </summary>
    /// <param name="sValue"></param>
    /// <returns></returns>
    public  Size Device2World(Size sValue)
    {
      Point pt = Device2World(new Point(sValue.Width,sValue.Height));
     return new  Size(pt.X,pt.Y);
    }
    /// <summary>
    /// Umrechung Einfachpunkt zu World Koordinaten
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public  Point Device2World(Point point)
    {
      Point[] pt =new Point[1];
      pt[0]=point;
      // The first argument of TransformPoints is the destination space, so this maps device to
      // world. The World2Device methods swap the two arguments.
      TransformPoints(CoordinateSpace.World,CoordinateSpace.Device,pt);
      return pt[0];
    }
    /// <summary>
    /// Umrechung Einfachpunkt zu Device Koordinaten
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public  Point World2Device(Point point)
    {
      Point[] pt =new Point[1];
      pt[0]=point;
      TransformPoints(CoordinateSpace.Device,CoordinateSpace.World,pt);
      return pt[0];
    }
    /// <summary>
    /// Umrechung Fließkommapunkte zu World Koordinaten
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public  PointF Device2World(PointF point)
    {
      PointF[] pt =new PointF[1];
      pt[0]=point;
      TransformPoints(CoordinateSpace.World,CoordinateSpace.Device,pt);
      return pt[0];
    }
    /// <summary>
    /// Umrechung Fließkommapunkte  zu Device Koordinaten
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public  PointF World2Device(PointF point)
    {
      PointF[] pt =new PointF[1];
      pt[0]=point;
      TransformPoints(CoordinateSpace.Device,CoordinateSpace.World,pt);
      return pt[0];
    }
    /// <summary>
    /// Umrechung Rechteckobjekt  zu World Koordinaten
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
    public Rectangle Device2World(Rectangle rect)
    {
      Point[] pt =new Point[2];
      pt[0]=new Point(rect.Left,rect.Top);
      pt[1]=new Point(rect.Right,rect.Bottom);
      TransformPoints(CoordinateSpace.World,CoordinateSpace.Device,pt);
      // Only the top-left and bottom-right corners are transformed, and the width and height are
      // rebuilt from their difference. Under a mirroring transform they come out negative, and
      // under a rotation the result is not a bounding box.
      return new Rectangle(pt[0].X,pt[0].Y,pt[1].X-pt[0].X,pt[1].Y-pt[0].Y) ;
    }
    /// <summary>
    /// Umrechung Fließkommarechteckobjekt  zu Device Koordinaten
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
    public  RectangleF World2Device(RectangleF rect)
    {
      PointF [] pt = new PointF[2];
      pt[0] = new PointF(rect.Left,rect.Top);
      pt[1] = new PointF(rect.Right,rect.Bottom);
      TransformPoints(CoordinateSpace.Device,CoordinateSpace.World,pt);

      // Uses the same two-corner method as the integer rectangle version, kept in floats.
      return new RectangleF(pt[0].X,pt[0].Y,pt[1].X-pt[0].X,pt[1].Y-pt[0].Y) ;
    }
    /// <summary>
    /// Umrechung Fließkommarechteckobjekt  zu World Koordinaten
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
    public  RectangleF Device2World(RectangleF rect)
    {
      PointF [] pt = new PointF[2];
      pt[0] = new PointF(rect.Left,rect.Top);
      pt[1] = new PointF(rect.Right,rect.Bottom);
      TransformPoints(CoordinateSpace.World,CoordinateSpace.Device,pt);
      return new RectangleF(pt[0].X,pt[0].Y,pt[1].X-pt[0].X,pt[1].Y-pt[0].Y) ;
    }
    /// <summary>
    /// Umrechung Rechteckobjekt  zu Device Koordinaten
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
    public  Rectangle World2Device(Rectangle rect)
    {
      Point[] pt = new Point[2];
      pt[0] = new Point(rect.Left,rect.Top);
      pt[1] = new Point(rect.Right,rect.Bottom);
     TransformPoints(CoordinateSpace.Device,CoordinateSpace.World,pt);
     return new  Rectangle(pt[0].X,pt[0].Y,pt[1].X-pt[0].X,pt[1].Y-pt[0].Y);
    }
    #endregion

    #region Grafik<=>Warenkorb
    
    #region Endgeräte
    /// <summary>
    /// Umrechung Device-Rechteck zu Twips
    ///  </summary>
    /// <param name="rect">Rechteck in Device-Einheiten</param>
    /// <returns>Rechteckobjekt</returns>
    public  Rectangle Device2Twips(Rectangle rect)
    {
      Point[] pt =new Point[2];
      pt[0]=new Point(rect.Left,rect.Top);
      // The second point holds the width and height, not the bottom-right corner, so they are
      // converted as lengths.
      pt[1]=new Point(rect.Width,rect.Height);

      // Convert to twips. 
      pt[0].X =(int)((float)pt[0].X/m_graphics.DpiX* 1440);
      // There are 1440 twips in an inch, so at 96 dpi, 96 pixels give 96/96*1440 = 1440. All four
      // values, including Y and height, are divided by DpiX.
      pt[0].Y =(int)((float)pt[0].Y/m_graphics.DpiX* 1440);
      pt[1].X =(int)((float)pt[1].X/m_graphics.DpiX* 1440);
      pt[1].Y =(int)((float)pt[1].Y/m_graphics.DpiX* 1440);

      return new Rectangle(pt[0].X,pt[0].Y,pt[1].X,pt[1].Y);
    }
    /// <summary>
    /// Umrechung Twips zu Pixel
    ///  </summary>
    /// <param name="fValue">Wert in Twips</param>
    /// <returns>Wert in Pixel</returns>
    public  float  Twips2Pixel(float fValue)
    {
      // At DpiX 96, 720 twips give 720/1440*96 = 48 pixels.
      return fValue/1440f* m_graphics.DpiX;
    }

    /// <summary>
    /// Umrechung Twips zu Pixel
    ///  </summary>
    /// <param name="nValue">Wert in Twips</param>
    /// <returns>Wert in Pixel</returns>
    public  int  Twips2Pixel(int nValue)
    {
      // Adds 0.5 before the cast, so 10 twips at 96 dpi, about 0.667 pixels, become 1.
      return (int )(Twips2Pixel((float)nValue)+0.5);
    }

    /// <summary>
    /// Umrechung Twips zu logischen Koordinaten
    ///  </summary>
    /// <param name="fValue">Wert in Twips</param>
    /// <returns>Wert in logischen Koordinaten</returns>
    public  float  Twips2Log(float fValue)
    {
      PointF [] pt =new PointF[1];
      // Y stays 0 from the new array, and only X is read back after the device-to-world mapping,
      // so translation is included as in Device2World.
      pt[0].X = Twips2Pixel(fValue);
      TransformPoints(CoordinateSpace.World,CoordinateSpace.Device,pt);
      return pt[0].X ;
    }

    /// <summary>
    /// Umrechung Twips zu logischen Koordinaten
    ///  </summary>
    /// <param name="nValue">Wert in Twips</param>
    /// <returns>Wert in logischen Koordinaten</returns>
    public  int  Twips2Log(int nValue)
    {
      return (int)( Twips2Log((float)nValue)+0.5);
    }

    #endregion

    #endregion

    #endregion

		/// <summary>
		/// Converts the specified value from one graphics unit to another.
		/// </summary>
		/// <param name="value">Value to convert.</param>
    /// <param name="fromType">Unit to convert from.</param>
    /// <param name="toType">Unit to convert to.</param>
    /// <returns></returns>
		public static double ConvertUnit(double value,
																		 GraphicsUnit fromType, GraphicsUnit toType)
		{
			// Goes through inches: 72 points become 1 inch, which becomes 96 pixels at the default
			// ConvertUnitDPI.
			return ConvertUnitFromInch(ConvertUnitToInch(value, fromType),
																 toType);
		}
		/// <summary>
		/// Converts the specified value from the graphics unit to an inch.
		/// </summary>
		/// <param name="value">Value to convert.</param>
		/// <param name="fromType">Unit to convert from.</param>
		/// <returns></returns> 
		public static double ConvertUnitToInch(double value,
			GraphicsUnit fromType)
		{
			// GraphicsUnit.Inch has no case and is returned unchanged, because the value is
			// already in inches.
			switch (fromType)
			{
				case GraphicsUnit.Display:
					/*1/100 inch units.*/
					return value / 100.0; 
				case GraphicsUnit.Point:
					/*1/72 inch unit. */
					return value / 72.0;
				case GraphicsUnit.Document:
					/*1/300 inch unit.*/
					return value / 300.0;
				case GraphicsUnit.Millimeter:
          /*mm unit.*/
					return value / 25.4;
				// Pixel results depend on the static ConvertUnitDPI, 96 unless it has been
				// changed. Changing it affects every caller of these methods.
				case GraphicsUnit.Pixel:
					/*pixel unit. */
					return value / ConvertUnitDPI;
				case GraphicsUnit.World:
					// World has no fixed physical size, so only a trace message is written and the
					// value is returned unchanged.
					System.Diagnostics.Trace.Write("Can't convert value");
					break;
			}
			return value;
		}
		/// <summary>
		/// Converts the specified value from an inch to the specified graphics unit.
		/// </summary>
		/// <param name="value">Value to convert.</param>
		/// <param name="toType">Unit to convert to.</param>
		/// <returns></returns> 
		public static double ConvertUnitFromInch(double value,
			GraphicsUnit toType)
		{
			// Mirrors ConvertUnitToInch by multiplying by the factor that method divides by. For
			// example, 2 inches become 50.8 millimeters, and Inch again passes through unchanged.
			switch (toType)
			{
				case GraphicsUnit.Display:
          /*1/100 inch units.*/
					return value * 100.0;
				case GraphicsUnit.Point:
					/*1/72 inch unit. */
					return value * 72.0;
				case GraphicsUnit.Document:
					/*1/300 inch unit.*/
					return value * 300.0;
				case GraphicsUnit.Millimeter:
          /*mm unit.*/
					return value * 25.4;
				case GraphicsUnit.Pixel:
          /*pixel unit. */
					return value * ConvertUnitDPI;
				case GraphicsUnit.World:
					System.Diagnostics.Trace.Write("Can't convert value");
					break;
			}
			return value;
    }    
	}
}
