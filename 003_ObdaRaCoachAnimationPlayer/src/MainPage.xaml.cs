/*
 * Wires the page's Play, Stop and Next buttons to the matching Viewer methods, which forward them
 * to AnimationData.
 */
using System.Windows;
using System.Windows.Controls;

using ObdaRa.Coach.Animation.Player.Content;

namespace ObdaRa.Coach.Animation.Player
{
	public partial class MainPage : UserControl
	{
		public MainPage()
		{
			InitializeComponent();
		}

		private void btnPlay_Click(object sender, RoutedEventArgs e)
		{
			this.viewer.Play();
		}
		private void btnStop_Click(object sender, RoutedEventArgs e)
		{
			this.viewer.Stop();
		}
		private void btnNext_Click(object sender, RoutedEventArgs e)
		{
			this.viewer.NextFrame();
		}
	}
}
