/*
 * Steps through the frames of an animation for the preview window. A window timer advances one
 * frame per tick at the animation's frame rate while playing; at the last frame playback stops,
 * or starts again at the first frame when Repeat is on. The player only counts frames: the window
 * draws the frame when CurrentFrameChanged is raised, which happens on every assignment of
 * CurrentFrame, so a newly opened window draws its first frame even when the number stays the
 * same.
 */
using System;
using System.Windows.Forms;

namespace ObdaRa.Coach.Animation
{
	public class AnimationPreviewPlayer
	{
		public AnimationPreviewPlayer(AnimationData animation)
		{
			this.animation = animation;
			timer.Tick += new EventHandler(timer_Tick);
		}

		public event EventHandler IsPlayingChanged;

		public event EventHandler CurrentFrameChanged;

		/// <summary>
		/// The animation whose frames are counted; the preview sets it when it shows another
		/// document's animation.
		/// </summary>
		public AnimationData Animation
		{
			get { return animation; }
			set { animation = value; }
		}

		/// <summary>
		/// Zero-based frame number, kept between 0 and the last frame.
		/// </summary>
		public int CurrentFrame
		{
			get { return currentFrame; }
			set
			{
				currentFrame = Math.Max(0, Math.Min(value, LastFrameNr));
				if (CurrentFrameChanged != null)
					CurrentFrameChanged(this, EventArgs.Empty);
			}
		}

		public bool IsPlaying
		{
			get { return timer.Enabled; }
		}

		/// <summary>
		/// Plays the animation again from the first frame when the last one is reached.
		/// </summary>
		public bool Repeat
		{
			get { return repeat; }
			set { repeat = value; }
		}

		public bool CanPrev
		{
			get { return currentFrame > 0; }
		}

		public bool CanNext
		{
			get { return currentFrame < LastFrameNr; }
		}

		/// <summary>
		/// Starts at the first frame when the last one is shown; the timer interval follows the
		/// animation's frame rate (16 fps gives 62 ms).
		/// </summary>
		public void Play()
		{
			if (IsPlaying)
				return;
			if (!CanNext)
				CurrentFrame = 0;
			int fps = (animation != null && animation.FPS > 0) ? animation.FPS : 1;
			timer.Interval = Math.Max(1, 1000 / fps);
			SetPlaying(true);
		}

		public void Pause()
		{
			SetPlaying(false);
		}

		public void First()
		{
			CurrentFrame = 0;
		}

		public void Prev()
		{
			CurrentFrame = currentFrame - 1;
		}

		public void Next()
		{
			CurrentFrame = currentFrame + 1;
		}

		public void Last()
		{
			CurrentFrame = LastFrameNr;
		}

		private int LastFrameNr
		{
			get
			{
				if (animation == null)
					return 0;
				return Math.Max(0, animation.LengthFrames - 1);
			}
		}

		private void SetPlaying(bool playing)
		{
			if (timer.Enabled == playing)
				return;
			timer.Enabled = playing;
			if (IsPlayingChanged != null)
				IsPlayingChanged(this, EventArgs.Empty);
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			if (CanNext)
				Next();
			else if (repeat)
				First();
			else
				Pause();
		}

		private AnimationData animation;
		private int currentFrame;
		private bool repeat;
		private Timer timer = new Timer();
	}
}
