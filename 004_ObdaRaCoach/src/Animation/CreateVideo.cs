/*
 * Dialog behind File > Export > Video. It hands the frames of the document's animation to a video
 * export plug-in: the document's AnimationData draws each frame (IVideoFrameImageGenerator), the
 * plug-in encodes them into the chosen file. Frame rate and size are the animation's own video
 * settings, so changing them here changes the document. Title, author and description go into
 * the video's metadata. A plug-in may work on the calling thread or in the background; the dialog
 * waits for its Complete event either way and shows the progress meanwhile.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Plugins;
using ObdaRa.Coach.Plugins.Utils;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Animation
{
	public partial class CreateVideo : Form
	{
		private Document doc;

		/// <summary>
		/// The plug-in while it is creating a video, else null.
		/// </summary>
		private ICAVideoExportPlugin activePlugin;

		public CreateVideo(Document doc)
		{
			this.doc = doc;

			InitializeComponent();

			AnimationData ani = doc.Animation;
			if (ani != null)
			{
				this.numericUpDownFps.Value = Math.Max(this.numericUpDownFps.Minimum, Math.Min(this.numericUpDownFps.Maximum, ani.FPS));
				this.numericUpDownScale.Value = Math.Max(this.numericUpDownScale.Minimum, Math.Min(this.numericUpDownScale.Maximum, (decimal)Math.Round(ani.Scale * 100)));
			}
			this.textBoxTitle.Text = doc.Title;
			this.textBoxAuthor.Text = doc.Author;
			this.textBoxDescription.Text = doc.Description;

			foreach (ICAVideoExportPlugin plugin in PluginManager.VideoExportPlugins)
			{
				if (plugin != null)
					this.comboBoxPlugin.Items.Add(new PluginItem(plugin));
			}
			if (this.comboBoxPlugin.Items.Count > 0)
				this.comboBoxPlugin.SelectedIndex = 0;

			UpdateButtons();
		}

		/// <summary>
		/// Shows a plug-in by its name in the plug-in list.
		/// </summary>
		private class PluginItem
		{
			public PluginItem(ICAVideoExportPlugin plugin)
			{
				this.Plugin = plugin;
			}

			public readonly ICAVideoExportPlugin Plugin;

			public override string ToString()
			{
				return Plugin.Name;
			}
		}

		private ICAVideoExportPlugin SelectedPlugin
		{
			get
			{
				PluginItem item = this.comboBoxPlugin.SelectedItem as PluginItem;
				return (item != null) ? item.Plugin : null;
			}
		}

		private VideoEncoderDescription SelectedEncoder
		{
			get { return this.comboBoxEncoder.SelectedItem as VideoEncoderDescription; }
		}

		private void UpdateButtons()
		{
			bool busy = (this.activePlugin != null);
			bool ok = this.doc.Animation != null && SelectedPlugin != null && SelectedEncoder != null
				&& this.textBoxFile.Text.Trim().Length > 0;

			this.buttonCreate.Enabled = ok && !busy;
			this.buttonClose.Enabled = !busy;
			this.groupBoxSettings.Enabled = !busy;
		}

		/// <summary>
		/// Lists the encoders of the chosen plug-in with its current one selected, and proposes a
		/// file with the encoder's extension.
		/// </summary>
		private void comboBoxPlugin_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.comboBoxEncoder.Items.Clear();
			ICAVideoExportPlugin plugin = SelectedPlugin;
			if (plugin != null)
			{
				foreach (VideoEncoderDescription encoder in plugin.PossibleVideoEncoders)
					this.comboBoxEncoder.Items.Add(encoder);

				int index = (plugin.VideoEncoder != null) ? this.comboBoxEncoder.Items.IndexOf(plugin.VideoEncoder) : -1;
				if (index < 0 && this.comboBoxEncoder.Items.Count > 0)
					index = 0;
				this.comboBoxEncoder.SelectedIndex = index;
			}
			UpdateButtons();
		}

		private void comboBoxEncoder_SelectedIndexChanged(object sender, EventArgs e)
		{
			VideoEncoderDescription encoder = SelectedEncoder;
			if (encoder != null && !string.IsNullOrEmpty(encoder.PreferedFileExt))
			{
				string file = this.textBoxFile.Text.Trim();
				if (file.Length == 0)
					file = GetDefaultFile();
				this.textBoxFile.Text = Path.ChangeExtension(file, encoder.PreferedFileExt);
			}
			UpdateButtons();
		}

		/// <summary>
		/// The document title as file name, in the last export folder or else in the user's
		/// documents folder.
		/// </summary>
		private string GetDefaultFile()
		{
			string dir = CoachOpt.Paths.ExportPath;
			if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
				dir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

			return Path.Combine(dir, NameMgr.MakeValidFileName(this.doc.Title, "Video"));
		}

		private void textBoxFile_TextChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void buttonFile_Click(object sender, EventArgs e)
		{
			ICAVideoExportPlugin plugin = SelectedPlugin;
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				string filter = (plugin != null) ? plugin.FileDialogFilter : null;
				dlg.Filter = (string.IsNullOrEmpty(filter) ? string.Empty : filter + "|") + "All files (*.*)|*.*";
				VideoEncoderDescription encoder = SelectedEncoder;
				if (encoder != null && !string.IsNullOrEmpty(encoder.PreferedFileExt))
					dlg.DefaultExt = encoder.PreferedFileExt.TrimStart('.');

				string file = this.textBoxFile.Text.Trim();
				if (file.Length > 0)
				{
					dlg.FileName = Path.GetFileName(file);
					dlg.InitialDirectory = Path.GetDirectoryName(file);
				}
				if (dlg.ShowDialog(this) == DialogResult.OK)
					this.textBoxFile.Text = dlg.FileName;
			}
		}

		/// <summary>
		/// Writes frame rate and size into the animation, sets up the plug-in and hands it one
		/// frame per animation frame, each shown 1000/fps ms after the one before; an animation
		/// without frames gives one frame.
		/// </summary>
		private void buttonCreate_Click(object sender, EventArgs e)
		{
			ICAVideoExportPlugin plugin = SelectedPlugin;
			AnimationData ani = this.doc.Animation;
			if (plugin == null || ani == null)
				return;

			string file = this.textBoxFile.Text.Trim();

			try
			{
				ani.FPS = (int)this.numericUpDownFps.Value;
				ani.Scale = (float)this.numericUpDownScale.Value / 100f;

				plugin.FreeImages();
				plugin.OutputFile = file;
				plugin.DefaultFPS = ani.FPS;
				plugin.VideoEncoder = SelectedEncoder;
				plugin.SetMetadata(EMetadata.Title, this.textBoxTitle.Text);
				plugin.SetMetadata(EMetadata.Author, this.textBoxAuthor.Text);
				plugin.SetMetadata(EMetadata.Description, this.textBoxDescription.Text);
				plugin.SetMetadata(EMetadata.ToolName, Application.ProductName);
				plugin.SetMetadata(EMetadata.ToolVersion, Application.ProductVersion);

				int frameCount = Math.Max(1, ani.LengthFrames);
				for (int i = 0; i < frameCount; i++)
				{
					plugin.AddImage(ani, i, (int)((long)i * 1000 / ani.FPS));
				}

				this.progressBar.Minimum = 0;
				this.progressBar.Maximum = frameCount;
				this.progressBar.Value = 0;
				this.labelStatus.Text = "Creating the video ...";

				this.activePlugin = plugin;
				plugin.Progress += new EventHandler<ProgressEventArgs>(plugin_Progress);
				plugin.Complete += new EventHandler(plugin_Complete);
				UpdateButtons();

				plugin.StartCreation();
			}
			catch (Exception ex)
			{
				EndCreation(plugin);
				this.labelStatus.Text = "The video was not created.";
				ErrorHandler.ReportError(ex);
			}
		}

		private void plugin_Progress(object sender, ProgressEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler<ProgressEventArgs>(plugin_Progress), sender, e);
				return;
			}
			this.progressBar.Maximum = Math.Max(1, e.ImageCount);
			this.progressBar.Value = Math.Max(0, Math.Min(e.CurImage, this.progressBar.Maximum));
			this.labelStatus.Text = string.Format("Frame {0} of {1}", e.CurImage, e.ImageCount);
			// The plug-in may run on this thread, so the window paints the progress now.
			this.progressBar.Update();
			this.labelStatus.Update();
		}

		private void plugin_Complete(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler(plugin_Complete), sender, e);
				return;
			}
			ICAVideoExportPlugin plugin = sender as ICAVideoExportPlugin;
			EndCreation(plugin != null ? plugin : this.activePlugin);

			this.progressBar.Value = this.progressBar.Maximum;
			this.labelStatus.Text = "The video was written to " + Path.GetFileName(this.textBoxFile.Text.Trim()) + ".";
			CoachOpt.Paths.ExportPath = Path.GetDirectoryName(Path.GetFullPath(this.textBoxFile.Text.Trim()));
		}

		private void EndCreation(ICAVideoExportPlugin plugin)
		{
			if (plugin != null)
			{
				plugin.Progress -= new EventHandler<ProgressEventArgs>(plugin_Progress);
				plugin.Complete -= new EventHandler(plugin_Complete);
				plugin.FreeImages();
			}
			this.activePlugin = null;
			UpdateButtons();
		}

		/// <summary>
		/// The dialog cannot be closed while the plug-in is still working.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (this.activePlugin != null && this.activePlugin.IsConverting)
				e.Cancel = true;
			base.OnFormClosing(e);
		}
	}
}
