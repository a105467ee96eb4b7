/*
 * Hosts the animation. The constructor loads AnimationData into the Content canvas, whose size the
 * viewport sets. Each size change of LayoutRoot rescales Content uniformly to fit and centers it.
 * The player methods pass straight through to AnimationData.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

using ObdaRa.Coach.Animation.Player.Content;

namespace ObdaRa.Coach.Animation.Player
{
	public partial class Viewer : UserControl
	{
		#region Constructor
		public Viewer()
		{
			InitializeComponent();
			LayoutRoot.SizeChanged += new SizeChangedEventHandler(LayoutRoot_SizeChanged);
			this.data = new AnimationData(this.Content);
		}
		#endregion

		void LayoutRoot_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			FitContentTo(e.NewSize);
		}
		private void FitContentTo(Size s)
		{
			if (s.IsEmpty) return;
			if (double.IsNaN(s.Width) || double.IsNaN(s.Height)) return;
			// The smaller factor keeps the whole content visible without distortion: an 800x300
			// area over 400x300 content gives factors 2 and 1, so scale 1, left (800-400)/2 = 200
			// and top 0.
			Size factor = new Size(s.Width / this.Content.Width,s.Height / this.Content.Height);
			double scale = (factor.Width > factor.Height) ? factor.Height : factor.Width;
			this.Content.RenderTransform = new ScaleTransform() { ScaleX = scale, ScaleY = scale };
			this.Content.SetValue(Canvas.LeftProperty, (s.Width - this.Content.Width * scale) / 2);
			this.Content.SetValue(Canvas.TopProperty, (s.Height - this.Content.Height * scale) / 2);
		}
		AnimationData data;

		#region player methods, etc.
		public void Play()
		{
			this.data.Play();
		}
		public void Stop()
		{
			this.data.Stop();
		}
		public void NextFrame()
		{
			this.data.NextFrame();
		}
		public void SetFrame(int nr)
		{
			data.SetFrame(nr);
		}
		#endregion

	}
}
