/*
 * Loads pictures into memory, tests whether a file decodes as an image, and renders a picture into
 * a fixed-size 32-bit ARGB bitmap. That bitmap can be rotated, flipped, drawn through a
 * transparency matrix, and have one color made transparent. GetBitmapFixedSize is the main path.
 * With a nonzero angle it rotates the source corners about their center and fits their bounding
 * box into the target (CalcRotationPoints, FitPointsInRectangle, FitRectangle). Otherwise it
 * centers the unrotated image with FitImage. Flips become a Graphics transform from
 * FlipTransformMatrix. Metafiles that are not EMF+ are first redrawn by ConvertDrawImage, which
 * needs at least one open form to borrow a device context.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Drawing2D;

using System.Windows.Forms;

namespace ObdaRa.Shared.Utils
{
    //可以參考[http://www.codeproject.com/KB/cs/msrec.aspx#GDIRotateFlip]
    public class ImageHelper
    {
        /// <summary>
        /// Only derived classes can call this constructor; every member is static, so no instance
        /// is needed.
        /// </summary>
        protected ImageHelper()
        { }

        ///<summary>
        ///check if an image is valid
        ///</summary>
        public static bool IsValidImage(string newfilename)
        {
            bool isValidImage = false;
            Image imgTest = null;

            // Any exception from decoding counts as not an image, including a missing file or an
            // unsupported format. The decoded image is disposed at once so the file does not stay
            // locked.
            try
            {
                imgTest = Image.FromFile(newfilename);
                isValidImage = true;
            }
            catch    //it is not an image
            {
                isValidImage = false;
            }
            finally
            {
                if (imgTest != null)
                {
                    imgTest.Dispose();
                }

                imgTest = null;
            }

            return isValidImage;        
        }

        public static Image FromFile(string fileName)
        {
            // The bytes are copied into memory by FromStream, so the returned image no longer
            // depends on the file once this FileStream closes.
            using (FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read))
            {
                return FromStream(fs);
            }
        }

        public static Image FromStream(Stream stream)
        {
            // GDI+ needs the source stream to stay open for the image's lifetime, so the image
            // keeps this MemoryStream and it is closed here only when decoding fails. The capacity
            // comes from stream.Length, so the stream must support Length.
            MemoryStream ms = new MemoryStream((int)stream.Length);
            try
            {
                byte[] block = new byte[4096];
                int readBytes;
                while ((readBytes = stream.Read(block, 0, block.Length)) > 0)
                {
                    ms.Write(block, 0, readBytes);
                }
                // Rewind so Image.FromStream starts at the first copied byte.
                ms.Seek(0, SeekOrigin.Begin);

                return Image.FromStream(ms);
            }
            catch
            {
                ms.Close();
                throw;
            }
        }

        public static bool SupportsAlphaBlending(Image paintImage)
        {
            // True only for a non-null image whose pixel format carries an alpha channel, such as
            // 32bpp ARGB.
            return paintImage != null && Image.IsAlphaPixelFormat(paintImage.PixelFormat);
        }

        /// <param name="alpha">between 0 and 255</param>
        public static void MakeTransparentImageAttributes(ImageAttributes imgAtt, byte alpha)
        {
            // The identity color matrix is used, except for the alpha scale. Alpha 128 gives
            // Matrix33 = 128/255 ≈ 0.502, so each pixel is drawn at about half its own opacity;
            // 255 keeps opacity and 0 hides the image.
            ColorMatrix matrix = new ColorMatrix();
            matrix.Matrix00 = matrix.Matrix11 = matrix.Matrix22 = matrix.Matrix44 = 1;
            matrix.Matrix33 = alpha / 255.0f;
            imgAtt.SetColorMatrix(matrix);
        }

        public static Bitmap GetBitmapFixedSizeNEWApiWithoutRatio(Image imgPhoto, int Width, int Height)
        {
            if (imgPhoto == null)
            {
                return null;
            }

            // Stretches to exactly Width by Height with no aspect-ratio fit; the as-cast yields
            // null when the thumbnail is not a Bitmap.
            return imgPhoto.GetThumbnailImage(Width, Height, null, IntPtr.Zero) as Bitmap;
        }

        /// <summary>
        /// Draws bmp stretched to the size of bounds, ignoring its position, with the given
        /// interpolation and no anti-aliasing. With mode Invalid nothing is drawn and the returned
        /// bitmap stays blank.
        /// </summary>
        public static Bitmap CreateSmoothPreview(Bitmap bmp, Rectangle bounds, InterpolationMode mode)
        {
            //preview a scaled bitmap in InterpolationMode-style 

            Bitmap bmpOut = new Bitmap(bounds.Width, bounds.Height);
            using (Graphics g = Graphics.FromImage(bmpOut))
            {
                if (mode != InterpolationMode.Invalid)  //InterpolationMode.Invalid is default for pictureBox.
                {
                    g.InterpolationMode = mode;
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawImage(bmp, 0, 0, bounds.Width, bounds.Height);
                }
            }

            return bmpOut;
        }

        /// <summary>
        /// The result always has the requested width and height, and the caller's imgPhoto is never
        /// disposed. Every pixel left in transparentColor becomes transparent at the end, including
        /// pixels of that color inside the picture itself.
        /// </summary>
        public static Bitmap GetBitmapFixedSize(Image imgPhoto, int width, int height, float angle, bool flipHorz, bool flipVert, Color transparentColor, ImageAttributes imageAtt)
        {
            if (imgPhoto == null)
            {
                return null;
            }

            Image convImg = null;
            Image image = imgPhoto;
            // Conversion is tried only when attributes are given; sizeSrc is still read from
            // imgPhoto, not from the converted copy.
            if (imageAtt != null)
            {
                convImg = ConvertDrawImage(imgPhoto);
                if (convImg != null)	//colro-> image can apply imageAtt
                {
                    image = convImg;
                }
            }
            try
            {
                Size sizeSrc = imgPhoto.Size;
                Rectangle rectDst = new Rectangle(0, 0, width, height);
                PointF[] rotatedPoints = null;
                // With a rotation, the bounding box of the rotated picture, not the picture
                // itself, is scaled to fit the target, and rectDst keeps the full target size.
                if (angle != 0.0)//old way: not consider scale for bounding box for select size, after rotated it
                {
                    rotatedPoints = CalcRotationPoints(sizeSrc, rectDst, angle, true);
                }
                else
                {
                    rectDst = FitImage(sizeSrc, rectDst, true);
                }

                Bitmap bmpOut = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bmpOut))
                {
                    // Fill the borders with the specified color
                    g.Clear(transparentColor);
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;

                    if (flipHorz || flipVert)
                    {
                        // The angle is rounded to whole degrees for the flip, and the mirror axes
                        // pass through the center of rectDst.
                        g.Transform = FlipTransformMatrix(g.Transform, flipHorz, flipVert, (int)Math.Round(angle), rectDst);
                    }

                    // Drawing errors are caught here, so the bitmap is still returned with only
                    // its cleared background.
                    try
                    {
                        if (imageAtt != null)
                        {
                            if (rotatedPoints != null)
                            {
                                Rectangle rectSrc = new Rectangle(Point.Empty, sizeSrc);
                                // The three points are the rotated upper-left, upper-right and
                                // lower-left corners, the parallelogram form this DrawImage
                                // overload takes.
                                g.DrawImage(image, rotatedPoints, rectSrc, GraphicsUnit.Pixel, imageAtt);
                            }
                            else
                            {
                                g.DrawImage(image, rectDst, 0, 0, sizeSrc.Width, sizeSrc.Height, GraphicsUnit.Pixel, imageAtt);
                            }
                        }
                        else
                        {
                            if (rotatedPoints != null)// not consider scale to bounding box for select size, after rotated it
                            {
                                g.DrawImage(image, rotatedPoints);
                            }
                            else
                            {
                                g.DrawImage(image, rectDst);
                            }
                        }
                    }
                    catch
                    {

                    }
                }

                // Borders cleared to transparentColor before drawing become alpha 0 here.
                bmpOut.MakeTransparent(transparentColor);

                return bmpOut;
            }
            finally
            {
                // Only the temporary EMF+ copy is disposed, on success or failure alike.
                if (convImg != null)
                {
                    convImg.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns a new EMF+ dual metafile only for a Metafile without EMF+ records. It returns
        /// null for null, raster images, metafiles already EMF+, or when no form is open, and
        /// callers then keep the original. A non-null result belongs to the caller to dispose.
        /// </summary>
        public static Image ConvertDrawImage(Image image)
        {
            if (image == null)
            {
                return null;
            }

            if (!(image is Metafile))
            {
                return null;
            }

            Metafile mf = (Metafile)image;
            if (mf.GetMetafileHeader().IsEmfPlus())		//no need to convert 
            {
                return null;
            }

            Rectangle dstRect = new Rectangle(Point.Empty, mf.Size);

            IntPtr hdc;
            Metafile metafile;

            // The new metafile needs a reference device context, borrowed from the first open
            // form.
            if (Application.OpenForms.Count == 0)
            {
                return null;
            }

            using (Graphics g = Application.OpenForms[0].CreateGraphics())
            {
                hdc = g.GetHdc();  // Get a handle to a device context.
                metafile = new Metafile(hdc, dstRect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                // The DC is released before the metafile is drawn into, since a Graphics with an
                // outstanding HDC cannot be used for drawing.
                g.ReleaseHdc(hdc);            
            }

            using (Graphics g = Graphics.FromImage(metafile))
            {
                // Replaying the old metafile through GDI+ records it again in EMF+ dual form,
                // which lets ImageAttributes applied later take effect.
                g.DrawImage(mf, dstRect);
            }

            return metafile;
        }

        /// <summary>
        /// Draws image into a new 32bpp ARGB bitmap of destSize, stretching srcRect to fill it.
        /// When srcRect is the whole image it is drawn directly. Otherwise a plain metafile is
        /// first converted, the part is read from the copy, and the copy is disposed at once.
        /// </summary>
        public static Image ConvertDrawImageToAlphaPixelFormat(Image image, Size destSize, Rectangle srcRect)
        {
            Rectangle dstRect = new Rectangle(Point.Empty, destSize);

            Size imageSize = image.Size;
            Bitmap bmpOut = new Bitmap(destSize.Width, destSize.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmpOut))
            {
                if ((srcRect.Location == Point.Empty) && (srcRect.Size == imageSize))
                {
                    g.DrawImage(image, dstRect);
                }
                else
                {
                    Image convertedImage = ConvertDrawImage(image);
                    if (convertedImage != null)
                    {
                        image = convertedImage;
                    }
                    g.DrawImage(image, dstRect, srcRect, GraphicsUnit.Pixel);

                    if (convertedImage != null)
                    {
                        convertedImage.Dispose();
                    }
                }
            }

            return bmpOut;
        }

        #region Rotation for image

        /// <summary>
        /// Returns rotated upper-left, upper-right and lower-left corners, moved (and with scale
        /// resized) so their bounding box sits centered in rectDst. The fourth corner only serves
        /// the bounding box.
        /// </summary>
        public static PointF[] CalcRotationPoints(Size sizeImg, Rectangle rectDst, float angle, bool scale)
        {
            Rectangle rect = new Rectangle(0, 0, sizeImg.Width, sizeImg.Height);

            PointF[] pts = CalcRotatedRectangle(rect, angle);
            FitPointsInRectangle(pts, rectDst, scale);
            return new PointF[] { pts[0], pts[1], pts[2] };
        }


        static PointF[] CalcRotatedRectangle(Rectangle rect, float angle)
        {
            PointF[] rotPoints = new PointF[]
				{
					new PointF(rect.Left, rect.Top),
					new PointF(rect.Right, rect.Top),
					new PointF(rect.Left, rect.Bottom),
					new PointF(rect.Right, rect.Bottom)
				};

            // Rotation is about the center. For a 100x50 rectangle at 90 degrees the center is
            // (50, 25), and corner (0,0) goes to (75,-25).
            PointF rotCenterPt = new PointF((float)rect.Left + (float)rect.Width / 2F, (float)rect.Top + (float)rect.Height / 2F);

            using (Matrix m1 = new Matrix())
            {
                m1.RotateAt(angle, rotCenterPt);

                m1.TransformPoints(rotPoints);
            }

            return rotPoints;
        }

        /// <summary>
        /// Smallest axis-aligned rectangle holding all points; an empty array gives
        /// RectangleF.Empty.
        /// </summary>
        static RectangleF CalcBoundingRectangle(PointF[] points)
        {
            if (points.Length == 0)
            {
                return RectangleF.Empty;
            }

            PointF ptMin = points[0];
            PointF ptMax = points[0];
            for (int i = 1; i < points.Length; i++)
            {
                ptMin.X = Math.Min(ptMin.X, points[i].X);
                ptMin.Y = Math.Min(ptMin.Y, points[i].Y);
                ptMax.X = Math.Max(ptMax.X, points[i].X);
                ptMax.Y = Math.Max(ptMax.Y, points[i].Y);
            }

            SizeF size = new SizeF(ptMax.X - ptMin.X, ptMax.Y - ptMin.Y);

            return new RectangleF(ptMin, size);
        }

        #endregion

        #region Helper Functions

        public static Rectangle FitImage(Size size, Rectangle rectDst, bool scale)
        {
            return FitRectangle(new Rectangle(Point.Empty, size), rectDst, scale);
        }

        /// <summary>
        /// With scale, the smaller of the two ratios is used so the whole source fits, and the
        /// result is centered along the axis with space left. Example: 200x100 into 50x50 gives
        /// wFactor 0.25 and hFactor 0.5, so the else branch makes 50x25 at y 12.5, which
        /// Rectangle.Round makes 12. A zero source side keeps its factor at 1. Without scale the
        /// size is kept and centered with integer division, so it can overhang a smaller target.
        /// </summary>
        static Rectangle FitRectangle(Rectangle rectSrc, Rectangle rectDst, bool scale)
        {
            float x;
            float y;
            float width;
            float height;
            if (scale)
            {
                float wFactor = 1F;
                if (rectSrc.Width != 0)
                {
                    wFactor = (float)rectDst.Width / (float)rectSrc.Width;
                }

                float hFactor = 1F;
                if (rectSrc.Height != 0)
                {
                    hFactor = (float)rectDst.Height / (float)rectSrc.Height;
                }

                if (wFactor > hFactor)
                {
                    width = (float)rectSrc.Width * hFactor;
                    height = (float)rectSrc.Height * hFactor;
                    x = (float)rectDst.X + ((float)rectDst.Width - width) / 2F;
                    y = (float)rectDst.Y;
                }
                else
                {
                    width = (float)rectSrc.Width * wFactor;
                    height = (float)rectSrc.Height * wFactor;
                    x = (float)rectDst.X;
                    y = (float)rectDst.Y + ((float)rectDst.Height - height) / 2F;
                }
            }
            else
            {
                x = rectDst.X + (rectDst.Width - rectSrc.Width) / 2;
                y = rectDst.Y + (rectDst.Height - rectSrc.Height) / 2;
                width = (float)rectSrc.Width;
                height = (float)rectSrc.Height;
            }

            return Rectangle.Round(new RectangleF(x, y, width, height));
        }

        /// <summary>
        /// Changes the points in place so that their bounding box becomes the fitted rectangle.
        /// Example: a 100x50 rectangle turned 90 degrees has box (25,-25,50,100). Fitted into
        /// (0,0,50,50), it becomes (12,0,25,50), so both factors are 0.5, dx = 12 - 12.5 = -0.5 and
        /// dy = 12.5.
        /// </summary>
        static void FitPointsInRectangle(PointF[] points, Rectangle rectDst, bool scale)
        {
            RectangleF bounds = CalcBoundingRectangle(points);

            Rectangle rect = FitRectangle(Rectangle.Round(bounds), rectDst, scale);

            float hFactor = 1F;
            float vFactor = 1F;
            if (scale)
            {
                if (bounds.Width != 0F)
                {
                    hFactor = (float)rect.Width / bounds.Width;
                }
                if (bounds.Height != 0F)
                {
                    vFactor = (float)rect.Height / bounds.Height;
                }
            }

            float dx = (float)rect.Left - bounds.Left * hFactor;
            float dy = (float)rect.Top - bounds.Top * vFactor;

            using (Matrix matrix = new Matrix())
            {
                if (scale)
                {
                    matrix.Scale(hFactor, vFactor);
                }
                // Append makes the shift follow the scale, matching dx and dy, which were computed
                // from the already scaled bounds.
                matrix.Translate(dx, dy, MatrixOrder.Append);
                matrix.TransformPoints(points);
            }
        }

        #endregion Helper Functions

        /// <summary>
        /// Modifies and returns the same matrix object. Setting left = Left + Right gives x' = left
        /// - x, so for bounds (0,0,50,50) the mirror is x' = 50 - x. With an angle, the flip is
        /// wrapped between rotations by -angle and +angle about the bounds center, because GDI+
        /// prepends by default. As a result, the mirror axes turn with the drawn picture.
        /// </summary>
        public static Matrix FlipTransformMatrix(Matrix matrix, bool flipHorz, bool flipVert, int angle, RectangleF bounds)
        {
            if (!flipHorz && !flipVert)
            {
                return matrix;
            }

            float hFlip = 1F, vFlip = 1F;
            float left = 0F, top = 0F;

            if (flipHorz)
            {
                hFlip = -1F;
                left = bounds.Left + bounds.Right;
            }
            if (flipVert)
            {
                vFlip = -1F;
                top = bounds.Top + bounds.Bottom;
            }

            using (Matrix flip = new Matrix(hFlip, 0F, 0F, vFlip, left, top))
            {
                PointF boundsOfs = PointF.Empty;
                if (angle != 0)
                {
                    boundsOfs = new PointF((bounds.Left + bounds.Width / 2f), (bounds.Top + bounds.Height / 2f));
                    matrix.RotateAt(angle, boundsOfs);
                }

                matrix.Multiply(flip);

                if (angle != 0)
                {
                    matrix.RotateAt(-angle, boundsOfs);
                }
            }

            return matrix;
        }


    }
}
