/*
 * Draws a square marker at a point, turned by the given angle, and reports an area that holds it
 * at any angle. It carries no state, so Clone just returns a new instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using ObdaRa.Coach.Drawing;

namespace ObdaRa.Coach.Line
{
    public class DecoSymbol : ICloneable
    {

        #region Methods

        public DecoSymbol()
        {
        }

        #endregion

        #region ICloneable Members

        public Object Clone()
        {
            DecoSymbol dSymbol = new DecoSymbol();

            return dSymbol;
        }

        #endregion


        #region Methods

        public void Draw(Graphics graphics, Point ptPosition, float fAngle)
        {
            // The transform is saved and restored at the end so rotating about ptPosition does not
            // affect later drawing on the same Graphics.
            Matrix matrixOriginal = graphics.Transform;

            graphics.TranslateTransform(ptPosition.X, ptPosition.Y);
            graphics.RotateTransform(-fAngle);
            graphics.TranslateTransform(-ptPosition.X, -ptPosition.Y);

            Point d = new Point(20, 20);

            // The marker is 20 by 20 device units, converted to world units through the active
            // view's metrics.
            d = DrawMetrics.FromActiveView.Device2World(d);

            using (Pen pen = new Pen(Color.Blue, 0))
                graphics.DrawRectangle(pen, (int)(ptPosition.X - (d.X / 2) + 0.5),
                                                           (int)(ptPosition.Y - (d.Y / 2) + 0.5),
                                                           d.X,
                                                           d.Y);

            graphics.Transform = matrixOriginal;
            matrixOriginal.Dispose();
        }

        public Rectangle GetBoundingRect(Point ptPosition)
        {

            Point d = new Point(20, 20);

            d = DrawMetrics.FromActiveView.Device2World(d);

            // The margin is the diagonal minus the side, so a rotated square's corners stay
            // inside; with d at (20,20) it is (int)(28.28 - 20 + 0.5) = 8, plus one device unit
            // converted to world units.
            int nExtent = (int)(System.Math.Sqrt((double)(d.X * d.X + d.Y * d.Y)) - d.X + 0.5);
            nExtent += (int)(DrawMetrics.FromActiveView.Device2World(1.0F) + 0.5);

            Rectangle rDecoSymbol = new Rectangle((int)(ptPosition.X - (d.X / 2) + 0.5) - nExtent,
                                                  (int)(ptPosition.Y - (d.Y / 2) - 0.5) - nExtent,
                                                  d.X + nExtent + nExtent,
                                                  d.Y + nExtent + nExtent);

            int nPixels = DrawMetrics.FromActiveView.Device2World(1);
            rDecoSymbol.Inflate(nPixels, nPixels);

            return rDecoSymbol;
        }

        #endregion

    }
}
