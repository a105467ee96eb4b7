/*
 * Declares a video render item that adds nothing to the graphics render item it extends.
 */
namespace ObdaRa.Coach.Rendering
{
    public class RenderItemVideo : RenderItemGraphics
    {
        public RenderItemVideo(RenderItem parentItem) : base(parentItem)
        {
        }
    }
}
