/*
 * Carries the state one drawing pass needs: the Graphics to draw on, the target the output is
 * meant for, the kind of device behind it, drawing flags, and the frame number, viewport and scale
 * used when rendering video frames. The convenience properties answer target and device questions
 * for the drawing code, and MustDrawGroupBorder decides group borders from the target and the
 * user's option.
 */
using System;

namespace ObdaRa.Coach.Drawing
{
	public class DrawContext
	{
		public DrawContext(System.Drawing.Graphics graphics)
		{
			this.graphics = graphics;
			this.drawTarget = DrawTarget.Screen;
			this.drawDevice = DrawDevice.Screen;
			this.drawFlags = DrawFlags.Normal;
		}

		/// <summary>
		/// Derives the device from the target: Screen and Printer map to their own device, while
		/// Clipboard, Bitmap, Export and VideoFrame map to Image. Any other target falls back to
		/// Screen. The Metafile device is reachable only through the four-argument constructor.
		/// </summary>
		public DrawContext(System.Drawing.Graphics graphics, DrawTarget target)
		{
			this.graphics = graphics;
			this.drawTarget = target;
			this.drawFlags = DrawFlags.Normal;

			switch (target)
			{
				case DrawTarget.Screen:
					this.drawDevice = DrawDevice.Screen;
					break;
				case DrawTarget.Printer:
					this.drawDevice = DrawDevice.Printer;
					break;
				case DrawTarget.Clipboard:
				case DrawTarget.Bitmap:
				case DrawTarget.Export:
				case DrawTarget.VideoFrame:
					this.drawDevice = DrawDevice.Image;
					break;
				default:
					this.drawDevice = DrawDevice.Screen;
					break;
			}
		}

		public DrawContext(System.Drawing.Graphics graphics, DrawTarget target, DrawDevice device, DrawFlags flags)
		{
			this.graphics = graphics;
			this.drawTarget = target;
			this.drawDevice = device;
			this.drawFlags = flags;
		}

		public System.Drawing.Graphics Graphics
		{
			get
			{
				return graphics;
			}
		}

		public DrawTarget Target
		{
			get
			{
				return drawTarget;
			}
		}

		public DrawFlags Flags
		{
			get
			{
				return drawFlags;
			}
		}

		public bool IsDrawingExternal
		{
			get
			{
				return drawTarget != DrawTarget.Screen;
			}
		}

		public bool IsDrawingToClipboard
		{
			get
			{
				return drawTarget == DrawTarget.Clipboard;
			}
		}

		public bool IsDrawingToMetafile
		{
			get
			{
				return drawDevice == DrawDevice.Metafile;
			}
		}

		/// <summary>
		/// Requires both the Export target and the Metafile device, so an export set up through the
		/// two-argument constructor is never reported as a metafile export.
		/// </summary>
		public bool IsExportingToMetafile
		{
			get
			{
				return drawTarget == DrawTarget.Export && drawDevice == DrawDevice.Metafile;
			}
		}

		public bool IsDrawingToVideoFrame
		{
			get
			{
				return drawTarget == DrawTarget.VideoFrame;
			}
		}

		public int VideoFrameNr
		{
			get
			{
				return videoFrameNr;
			}

			set
			{
				videoFrameNr = value;
			}
		}

		public System.Drawing.Rectangle VideoViewPort
		{
			get
			{
				return videoViewPort;
			}

			set
			{
				videoViewPort = value;
			}
		}

		public float VideoScale
		{
			get
			{
				return videoScale;
			}

			set
			{
				videoScale = value;
			}
		}

		// Drawing parameters:
		System.Drawing.Graphics graphics;
		DrawTarget drawTarget;
		DrawDevice drawDevice;
		DrawFlags drawFlags;

		// Video parameters
		System.Drawing.Rectangle videoViewPort;
		/// <summary>
		/// Stays -1 unless a caller sets it.
		/// </summary>
		int videoFrameNr = -1;
		float videoScale = 1.0f;

		/// <summary>
		/// Never draws group borders outside the screen. On screen, the selection inverts the
		/// ShowGroupBorder option: with the option on, only unselected groups show a border; with
		/// it off, only selected groups do.
		/// </summary>
		public bool MustDrawGroupBorder(bool selected)
		{
			if (IsDrawingExternal)
			{
				return false;
			}

			bool ret;
			bool always = Options.CoachOpt.Settings.ShowGroupBorder;
			if (selected)
			{
				ret = !always;
			}
			else
			{
				ret = always;
			}
			return ret;
		}
	}
}
