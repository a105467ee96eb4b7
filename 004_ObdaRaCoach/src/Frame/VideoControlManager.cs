/*
 * Access point for objects exposed by the tablet component, such as a video control. AppData
 * creates one on first use and hands out that instance; no such component is exposed yet, so the
 * manager holds nothing.
 */
namespace ObdaRa.Coach.Video
{
    public class VideoControlManager
    {
    }
}
