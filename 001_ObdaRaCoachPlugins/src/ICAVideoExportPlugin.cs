/*
 * Defines the contract for plugins that turn a series of frames into a video file. A caller can
 * set the output file, frame rate and encoder, add frames by generator, frame number and
 * presentation time, and set text metadata. It then starts creation, frees the added images, and
 * receives progress and completion events. ProgressEventArgs carries the current image and the
 * total count.
 */
using System;
using System.Collections.Generic;
using ObdaRa.Coach.Plugins.Utils;

namespace ObdaRa.Coach.Plugins
{
    public interface ICAVideoExportPlugin : ICAPlugin
    {
        string FileDialogFilter { get; }

        string OutputFile{ get; set; }
        int DefaultFPS { get; set; }
        int ImageCount { get; }


        IEnumerable<VideoEncoderDescription> PossibleVideoEncoders { get; }
        VideoEncoderDescription VideoEncoder { get; set; }

        bool IsConverting { get; }

        void AddImage(IVideoFrameImageGenerator fig, int framenr, int presTimeInMS);
        void SetMetadata(EMetadata metatype, string metatext);
        string GetMetadata(EMetadata metatype);

        void StartCreation();
        void FreeImages();

        event EventHandler<ProgressEventArgs> Progress;
        event EventHandler Complete;
    }

    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int cur, int count)
        {
            this.CurImage = cur;
            this.ImageCount = count;
        }

        public readonly int CurImage;
        public readonly int ImageCount;
    }
}
