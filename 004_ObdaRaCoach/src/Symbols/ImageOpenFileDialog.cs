/*
 * An open-file dialog for pictures, used to pick the picture of the picture tool and the image
 * files of new symbols. Its filter lists every image format GDI+ can read, first all of them
 * together, then each format, then all files. The factories start in the current picture folder
 * (CoachOpt.ImagePathCur), and a confirmed choice makes the chosen file's folder the current
 * picture folder.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

using ObdaRa.Coach.Options;
using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Controls
{
	public class ImageOpenFileDialog : IDisposable
	{
		private OpenFileDialog fileDialog;

		public ImageOpenFileDialog()
		{
			fileDialog = new OpenFileDialog();
			fileDialog.CheckFileExists = true;
			fileDialog.CheckPathExists = true;
			fileDialog.ValidateNames = true;
			fileDialog.Filter = GetImageFilter();
		}

		public static ImageOpenFileDialog CreateImageOpenFileDialog()
		{
			return CreateImageOpenFileDialogMultiselect(false);
		}

		public static ImageOpenFileDialog CreateImageOpenFileDialogMultiselect(bool multiselect)
		{
			ImageOpenFileDialog dlg = new ImageOpenFileDialog();
			dlg.fileDialog.Multiselect = multiselect;
			dlg.fileDialog.InitialDirectory = CoachOpt.ImagePathCur;
			return dlg;
		}

		public FileDialog FileDialog
		{
			get { return fileDialog; }
		}

		public string FileName
		{
			get { return fileDialog.FileName; }
		}

		public string[] FileNames
		{
			get { return fileDialog.FileNames; }
		}

		public DialogResult ShowDialog()
		{
			return ShowDialog(null);
		}

		public DialogResult ShowDialog(IWin32Window owner)
		{
			DialogResult result = fileDialog.ShowDialog(owner);
			if (result == DialogResult.OK)
			{
				CoachOpt.ImagePathCur = Path.GetDirectoryName(fileDialog.FileName);
			}
			return result;
		}

		public void Dispose()
		{
			fileDialog.Dispose();
		}

		/// <summary>
		/// For example "Images|*.BMP;*.JPG|BMP (*.BMP)|*.BMP|JPEG (*.JPG)|*.JPG|" followed by the
		/// all-files entry.
		/// </summary>
		private static string GetImageFilter()
		{
			StringBuilder all = new StringBuilder();
			StringBuilder formats = new StringBuilder();
			foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageDecoders())
			{
				string ext = codec.FilenameExtension;
				if (ext == null || ext.Length == 0)
				{
					continue;
				}
				if (all.Length != 0)
				{
					all.Append(';');
				}
				all.Append(ext);
				formats.Append('|').Append(codec.FormatDescription).Append(" (").Append(ext).Append(")|").Append(ext);
			}
			StringBuilder filter = new StringBuilder("Images|");
			filter.Append(all.ToString()).Append(formats.ToString());
			string filterAll = ResMgr.GetString("UI_Filter_All");
			if (!string.IsNullOrEmpty(filterAll))
			{
				filter.Append('|').Append(filterAll);
			}
			return filter.ToString();
		}
	}
}
