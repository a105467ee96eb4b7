/*
 * Holds one video frame as a generator plus frame number, fetches its bitmap lazily on first use,
 * and releases it on demand. SaveLocal writes the bitmap to a file and frees the memory at once,
 * and DeleteImage later removes that file and its folder once the folder holds no files. Timing is
 * kept in 100-nanosecond ticks.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ObdaRa.Coach.Plugins.Utils
{
    public class VideoFrameImageDef
    {
        public VideoFrameImageDef(IVideoFrameImageGenerator gfi, int framenr, int t)
        {
            // For example, 40 ms becomes 400000 ticks, while 0 leaves ticks at 0 so GetTicks falls
            // back to the frame rate.
            ticks = (ulong) t * 10000; // ms -> 100-ns
            this.gfi = gfi;
            this.framenr = framenr;
        }

        public void SaveLocal(string dir, string filename, ImageFormat imageFormat)
        {
            this.filename = Path.Combine(dir, filename);
            this.Bitmap.Save(this.filename, imageFormat);
            this.FreeImage();
        }

        public void Prepare()
        {
            if (bitmap == null && gfi != null)
            {
                bitmap = gfi.GetImageForFrame(framenr);
            }
        }

        public Bitmap Bitmap 
        {
            get
            {
                if (bitmap == null)
                    this.Prepare(); 
                return bitmap;
            }
        }

        public ulong GetTicks(int fps)
        {
            if (ticks > 0)
                return ticks;
            // For example, 25 fps gives 400000 ticks, and an fps of 0 throws a
            // DivideByZeroException.
            return 10000000 / (ulong)fps;
        }

        public void FreeImage()
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }
        }

        public void DeleteImage()
        {
            this.FreeImage();
            if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
                try
                {
                    File.Delete(filename);
                    string dir=Path.GetDirectoryName(filename);
                    // Only files are counted here, and any error from deleting the file or folder
                    // is swallowed by the catch below.
                    if(Directory.GetFiles(dir).Length==0)
                        Directory.Delete(dir);
                }
                catch(Exception)
                {}
        }

        private Bitmap bitmap { get; set; }
        private ulong ticks { get; set; }
        private string filename = string.Empty;
        private IVideoFrameImageGenerator gfi;
        private int framenr;
    }
}
