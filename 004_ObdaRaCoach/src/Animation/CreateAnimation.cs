/*
 * Dialog behind File > Export > Animation. It asks for the player template (the web player
 * package, .xap) and the package to write, renders the document for the animation target, and
 * lets RenderDocument copy the template and add Content.xml and the item images to the copy. A test
 * page (.html) next to the package is written on request and can be opened afterwards. The template
 * path chosen last is kept for the rest of the session; without one, a player package beside the
 * program is offered.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Rendering;
using ObdaRa.Coach.Utils;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Coach.Animation
{
	public partial class CreateAnimation : Form
	{
		/// <summary>
		/// File name of the player package when it is installed beside the program.
		/// </summary>
		private const string PlayerTemplateFileName = "ObdaRaCoachAnimationPlayer.xap";

		/// <summary>
		/// The template of the last export in this session, or null.
		/// </summary>
		private static string lastTemplate;

		private Document doc;

		public CreateAnimation(Document doc)
		{
			this.doc = doc;

			InitializeComponent();

			this.textBoxTemplate.Text = GetDefaultTemplate();
			this.textBoxTarget.Text = GetDefaultTarget();
			UpdateButtons();
		}

		private static string GetDefaultTemplate()
		{
			if (!string.IsNullOrEmpty(lastTemplate))
				return lastTemplate;

			string template = Path.Combine(Application.StartupPath, PlayerTemplateFileName);
			return File.Exists(template) ? template : string.Empty;
		}

		/// <summary>
		/// The document title as file name with the .xap extension, in the last export folder or
		/// else in the user's documents folder.
		/// </summary>
		private string GetDefaultTarget()
		{
			string dir = CoachOpt.Paths.ExportPath;
			if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
				dir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

			string name = NameMgr.MakeValidFileName(doc.Title, "Animation");
			return Path.Combine(dir, name + ".xap");
		}

		/// <summary>
		/// Export is possible once the template exists and a package other than the template
		/// itself is named; the test page can be opened only when one is written.
		/// </summary>
		private void UpdateButtons()
		{
			string template = this.textBoxTemplate.Text.Trim();
			string target = this.textBoxTarget.Text.Trim();

			bool ok = template.Length > 0 && File.Exists(template) && target.Length > 0;
			if (ok)
			{
				try
				{
					ok = string.Compare(Path.GetFullPath(template), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase) != 0;
				}
				catch (ArgumentException)
				{
					ok = false;
				}
				catch (NotSupportedException)
				{
					ok = false;
				}
			}
			this.buttonExport.Enabled = ok;
			this.checkBoxOpenTestPage.Enabled = this.checkBoxTestPage.Checked;
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void checkBoxTestPage_CheckedChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void buttonTemplate_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "Player package (*.xap)|*.xap|All files (*.*)|*.*";
				dlg.CheckFileExists = true;
				string template = this.textBoxTemplate.Text.Trim();
				if (template.Length > 0)
				{
					dlg.FileName = Path.GetFileName(template);
					dlg.InitialDirectory = Path.GetDirectoryName(template);
				}
				if (dlg.ShowDialog(this) == DialogResult.OK)
					this.textBoxTemplate.Text = dlg.FileName;
			}
		}

		private void buttonTarget_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				dlg.Filter = "Animation package (*.xap)|*.xap|All files (*.*)|*.*";
				dlg.DefaultExt = "xap";
				string target = this.textBoxTarget.Text.Trim();
				if (target.Length > 0)
				{
					dlg.FileName = Path.GetFileName(target);
					dlg.InitialDirectory = Path.GetDirectoryName(target);
				}
				if (dlg.ShowDialog(this) == DialogResult.OK)
					this.textBoxTarget.Text = dlg.FileName;
			}
		}

		/// <summary>
		/// Render runs first, because it resets the test-page flag of the RenderDocument; the
		/// template and the flag are set between Render and Export. The dialog stays open when the
		/// export fails.
		/// </summary>
		private void buttonExport_Click(object sender, EventArgs e)
		{
			string template = this.textBoxTemplate.Text.Trim();
			string target = this.textBoxTarget.Text.Trim();
			string testPage = string.Empty;
			int createdFiles;

			try
			{
				using (new BusyClass())
				using (RenderDocument renderDoc = new RenderDocument(this.doc))
				{
					renderDoc.Render(RenderTarget.Animation);
					renderDoc.AnimationPlayerTemplate = template;
					renderDoc.GenerateTestPage = this.checkBoxTestPage.Checked;
					renderDoc.Export(target);

					createdFiles = renderDoc.CreatedFiles;
					testPage = renderDoc.TestPage;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
				return;
			}

			// Nothing written: RenderDocument has told the user why.
			if (createdFiles == 0)
				return;

			lastTemplate = template;
			CoachOpt.Paths.ExportPath = Path.GetDirectoryName(Path.GetFullPath(target));

			if (this.checkBoxOpenTestPage.Checked && testPage.Length > 0)
			{
				try
				{
					if (Helpers.IsMono)
						Helpers.XdgOpen(testPage);
					else
						Process.Start(testPage);
				}
				catch (Exception ex)
				{
					ErrorHandler.ReportError(ex);
				}
			}

			this.DialogResult = DialogResult.OK;
			Close();
		}
	}
}
