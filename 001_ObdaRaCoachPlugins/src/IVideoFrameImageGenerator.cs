/*
 * Supplies the bitmap for a numbered frame on request.
 */
using System.Drawing;

namespace ObdaRa.Coach.Plugins
{
    public interface IVideoFrameImageGenerator
    {
        Bitmap GetImageForFrame(int framenr);
    }
}
