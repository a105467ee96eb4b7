/*
 * Video-export plug-in (job J6): writes the frames the program hands over through
 * IVideoFrameImageGenerator as a Motion JPEG AVI file, the one encoder it offers. StartCreation
 * runs on the caller's thread, since the frames are drawn from the open document: it fetches and
 * encodes each frame (raising Progress), writes the file at DefaultFPS frames a second, one frame
 * after the other, and raises Complete. Title, author, description, copyright and tool name go
 * into the file's INFO list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.Plugins.Utils;

namespace ObdaRa.Coach.ExamplePlugin
{
    public class MjpegVideoSettings
    {
        public MjpegVideoSettings()
        {
            JpegQuality = 90;
        }

        [Description("JPEG quality of each frame, 1 to 100.")]
        public int JpegQuality { get; set; }
    }

    [Export(typeof(ICAPlugin))]
    [PluginMetaDescription(0, true, PluginType.VideoExport)]
    public class MjpegVideoPlugin : ExamplePluginBase<MjpegVideoSettings>, ICAVideoExportPlugin
    {
        private static readonly VideoEncoderDescription motionJpeg =
            new VideoEncoderDescription("Motion JPEG", new Guid("47504A4D-0000-0010-8000-00AA00389B71"), "MJPG", ".avi", null);

        /// <summary>
        /// Frames are kept in the order AddImage received them; the presentation time is handed to
        /// VideoFrameImageDef, while WriteAvi only uses the fixed DefaultFPS rate.
        /// </summary>
        private readonly List<VideoFrameImageDef> frames = new List<VideoFrameImageDef>();
        /// <summary>
        /// SetMetadata overwrites an earlier text of the same kind; WriteAvi reads the texts back
        /// through GetMetadata.
        /// </summary>
        private readonly Dictionary<EMetadata, string> metadata = new Dictionary<EMetadata, string>();

        public MjpegVideoPlugin()
        {
            DefaultFPS = 25;
            VideoEncoder = motionJpeg;
        }

        public event EventHandler<ProgressEventArgs> Progress;
        public event EventHandler Complete;

        public override string Name
        {
            get { return "Motion JPEG Video"; }
        }

        public override string Description
        {
            get { return "Exports the animation as a Motion JPEG AVI video."; }
        }

        public string FileDialogFilter
        {
            get { return "AVI video (*.avi)|*.avi"; }
        }

        public string OutputFile { get; set; }
        public int DefaultFPS { get; set; }

        public int ImageCount
        {
            get { return frames.Count; }
        }

        public IEnumerable<VideoEncoderDescription> PossibleVideoEncoders
        {
            get { return new VideoEncoderDescription[] { motionJpeg }; }
        }

        public VideoEncoderDescription VideoEncoder { get; set; }
        /// <summary>
        /// True only while StartCreation runs; the finally block resets it even when encoding or
        /// writing throws.
        /// </summary>
        public bool IsConverting { get; private set; }

        public void AddImage(IVideoFrameImageGenerator fig, int framenr, int presTimeInMS)
        {
            frames.Add(new VideoFrameImageDef(fig, framenr, presTimeInMS));
        }

        public void SetMetadata(EMetadata metatype, string metatext)
        {
            metadata[metatype] = metatext;
        }

        /// <summary>The text set for metatype, or null.</summary>
        public string GetMetadata(EMetadata metatype)
        {
            string text;
            return metadata.TryGetValue(metatype, out text) ? text : null;
        }

        public void StartCreation()
        {
            IsConverting = true;
            try
            {
                List<byte[]> jpegs = new List<byte[]>(frames.Count);
                Size size = Size.Empty;
                // The GDI+ JPEG encoder is looked up by format GUID because only the codec
                // overload of Save accepts the quality parameter.
                ImageCodecInfo jpegCodec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
                using (EncoderParameters quality = new EncoderParameters(1))
                {
                    // The setting is clamped into 1 to 100 and passed as a long: 0 becomes 1, 150
                    // becomes 100.
                    quality.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Math.Min(Math.Max(Settings.JpegQuality, 1), 100));
                    for (int i = 0; i < frames.Count; i++)
                    {
                        Bitmap bitmap = frames[i].Bitmap;
                        // A frame without a picture stops the whole export; the exception leaves
                        // after IsConverting is reset, and Complete is not raised.
                        if (bitmap == null)
                            throw new InvalidOperationException("No picture for frame " + i + ".");
                        // The first frame's size becomes the size of the video; later frames are
                        // encoded at whatever size they have.
                        if (size.IsEmpty)
                            size = bitmap.Size;
                        using (MemoryStream stream = new MemoryStream())
                        {
                            bitmap.Save(stream, jpegCodec, quality);
                            jpegs.Add(stream.ToArray());
                        }
                        // Each picture is freed as soon as its JPEG bytes are held, so pictures
                        // are released one by one during encoding rather than all at the end.
                        frames[i].FreeImage();
                        // Reports the frames done out of the total, e.g. 1 of 250 after the first
                        // frame.
                        if (Progress != null)
                            Progress(this, new ProgressEventArgs(i + 1, frames.Count));
                    }
                }
                // The file is created only after every frame is encoded, so a missing picture
                // leaves no file from this call.
                WriteAvi(OutputFile, size, DefaultFPS, jpegs);
            }
            finally
            {
                IsConverting = false;
            }
            // Raised after the finally block, so listeners already see IsConverting as false.
            if (Complete != null)
                Complete(this, EventArgs.Empty);
        }

        public void FreeImages()
        {
            foreach (VideoFrameImageDef frame in frames)
                frame.FreeImage();
            // Clearing the list also makes ImageCount 0, ready for a new set of frames.
            frames.Clear();
        }

        public override void Dispose()
        {
            FreeImages();
        }

        // RIFF AVI: header list (main header, one video stream), INFO list, the frames as "00dc"
        // chunks in the movi list, and the idx1 index of key frames.
        private void WriteAvi(string file, Size size, int fps, List<byte[]> jpegs)
        {
            // The largest JPEG sets the suggested buffer size and, multiplied by fps, the max
            // bytes per second; 40 000 bytes at 25 fps gives 1 000 000.
            int maxFrame = 0;
            foreach (byte[] jpeg in jpegs)
                maxFrame = Math.Max(maxFrame, jpeg.Length);

            using (BinaryWriter w = new BinaryWriter(File.Create(file)))
            {
                // Chunk sizes are not known until their contents are written, so each BeginChunk
                // leaves a zero size that its matching EndChunk fills in; the Begin and End calls
                // must nest exactly like the RIFF tree.
                long riff = BeginChunk(w, "RIFF", "AVI ");
                long hdrl = BeginChunk(w, "LIST", "hdrl");

                long avih = BeginChunk(w, "avih", null);
                // At 25 fps this is 40 000.
                w.Write(1000000 / fps);         // microseconds per frame
                w.Write(maxFrame * fps);        // max bytes per second
                w.Write(0);                     // padding granularity
                w.Write(0x10);                  // AVIF_HASINDEX
                w.Write(jpegs.Count);
                w.Write(0);                     // initial frames
                w.Write(1);                     // streams
                w.Write(maxFrame);              // suggested buffer size
                w.Write(size.Width);
                w.Write(size.Height);
                w.Write(new byte[16]);          // reserved
                EndChunk(w, avih);

                long strl = BeginChunk(w, "LIST", "strl");
                long strh = BeginChunk(w, "strh", null);
                w.Write(FourCC("vids"));
                // The encoder's code is written as the stream handler FourCC here and again as the
                // compression in strf.
                w.Write(FourCC(VideoEncoder.Code));
                w.Write(0);                     // flags
                w.Write((short)0);              // priority
                w.Write((short)0);              // language
                w.Write(0);                     // initial frames
                w.Write(1);                     // scale
                w.Write(fps);                   // rate: fps / scale frames a second
                w.Write(0);                     // start
                w.Write(jpegs.Count);           // length in frames
                w.Write(maxFrame);
                w.Write(-1);                    // quality: default
                w.Write(0);                     // sample size: varies
                // The frame rectangle: left and top 0, right and bottom the picture size, each as
                // a 16-bit value.
                w.Write((short)0);
                w.Write((short)0);
                w.Write((short)size.Width);
                w.Write((short)size.Height);
                EndChunk(w, strh);
                long strf = BeginChunk(w, "strf", null);
                // The 40-byte header holds width, height, one plane, 24 bits per pixel, the
                // compression FourCC and the uncompressed image size, e.g. 640 × 480 × 3 = 921
                // 600.
                w.Write(40);                    // BITMAPINFOHEADER
                w.Write(size.Width);
                w.Write(size.Height);
                w.Write((short)1);
                w.Write((short)24);
                w.Write(FourCC(VideoEncoder.Code));
                w.Write(size.Width * size.Height * 3);
                w.Write(new byte[16]);
                EndChunk(w, strf);
                EndChunk(w, strl);
                EndChunk(w, hdrl);

                long info = BeginChunk(w, "LIST", "INFO");
                WriteInfo(w, "INAM", GetMetadata(EMetadata.Title));
                WriteInfo(w, "IART", GetMetadata(EMetadata.Author));
                WriteInfo(w, "ICMT", GetMetadata(EMetadata.Description));
                WriteInfo(w, "ICOP", GetMetadata(EMetadata.Copyright));
                // Tool name and version are joined by a space; Trim removes the stray space when
                // either is missing, and if both are missing the empty result writes no ISFT
                // chunk.
                WriteInfo(w, "ISFT", (GetMetadata(EMetadata.ToolName) + " " + GetMetadata(EMetadata.ToolVersion)).Trim());
                EndChunk(w, info);

                long movi = BeginChunk(w, "LIST", "movi");
                // BeginChunk returns the position just after the movi size, where its type code
                // starts, so the first frame's offset is 4 and each offset points at a frame's
                // "00dc" id.
                List<int> offsets = new List<int>(jpegs.Count);
                foreach (byte[] jpeg in jpegs)
                {
                    // Index offsets count from the "movi" type code.
                    offsets.Add((int)(w.BaseStream.Position - movi));
                    long frame = BeginChunk(w, "00dc", null);
                    w.Write(jpeg);
                    EndChunk(w, frame);
                }
                EndChunk(w, movi);

                long idx1 = BeginChunk(w, "idx1", null);
                for (int i = 0; i < jpegs.Count; i++)
                {
                    w.Write(FourCC("00dc"));
                    // Every frame is flagged as a key frame, since each JPEG is decoded on its
                    // own.
                    w.Write(0x10);              // AVIIF_KEYFRAME
                    w.Write(offsets[i]);
                    // The index records the JPEG length alone, without the 8-byte chunk head or
                    // the pad byte.
                    w.Write(jpegs[i].Length);
                }
                EndChunk(w, idx1);
                EndChunk(w, riff);
            }
        }

        private static void WriteInfo(BinaryWriter w, string id, string text)
        {
            // Null or empty text writes no chunk at all instead of an empty one.
            if (string.IsNullOrEmpty(text))
                return;
            long chunk = BeginChunk(w, id, null);
            // UTF-8 bytes plus a terminating zero, both counted in the size; "Drill" gives a size
            // of 6 and needs no pad.
            w.Write(Encoding.UTF8.GetBytes(text));
            w.Write((byte)0);
            EndChunk(w, chunk);
        }

        /// <summary>Writes the chunk head (and list type); returns where the chunk data begins.</summary>
        private static long BeginChunk(BinaryWriter w, string id, string listType)
        {
            w.Write(FourCC(id));
            // A zero placeholder that EndChunk overwrites with the real data size.
            w.Write(0);
            // The returned start lies after the size field but before any list type, so a list's
            // type code counts into its size.
            long start = w.BaseStream.Position;
            if (listType != null)
                w.Write(FourCC(listType));
            return start;
        }

        /// <summary>Puts the data size into the chunk head and pads the chunk to an even length.</summary>
        private static void EndChunk(BinaryWriter w, long start)
        {
            long end = w.BaseStream.Position;
            // The size field sits four bytes before start; the writer seeks back to it, writes the
            // data length, then returns to the end.
            w.Seek((int)start - 4, SeekOrigin.Begin);
            w.Write((int)(end - start));
            w.Seek((int)end, SeekOrigin.Begin);
            // The pad byte comes after the size is written, so it is not counted: a 5-byte chunk
            // records 5 and takes 6 bytes.
            if ((end - start) % 2 == 1)
                w.Write((byte)0);
        }

        private static int FourCC(string code)
        {
            // The four ASCII characters are read as an int in machine order; on little-endian
            // machines BinaryWriter writes them back in their original order. A code shorter than
            // four characters makes BitConverter throw.
            return BitConverter.ToInt32(Encoding.ASCII.GetBytes(code), 0);
        }
    }
}
