/*
 * Gives every document window of the main MDI window its own thumbnail on the Windows taskbar.
 * MdiChildOpened adds a thumbnail for a new child, keeps its title in step with the window text and
 * removes it when the window closes; MdiChildActivatet marks the active child's thumbnail. The
 * picture of a thumbnail is drawn on request by PreviewGenerator. Choosing a thumbnail brings its
 * window to the front, closing it closes the window. Where the taskbar offers no such thumbnails
 * (TaskbarManager.IsPlatformSupported is false) the helper does nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Taskbar;

namespace ObdaRa.Coach.Frame
{
	public class TabbedThumbnailMDIHelper
	{
		private Form mainForm;
		private Dictionary<Form, TabbedThumbnail> previews = new Dictionary<Form, TabbedThumbnail>();

		public TabbedThumbnailMDIHelper(FormMain mainForm)
		{
			this.mainForm = mainForm;
		}

		/// <summary>
		/// Draws the picture of a child window; returns null when there is nothing to show. The
		/// helper disposes the bitmap once the taskbar has taken it.
		/// </summary>
		public Func<Form, Bitmap> PreviewGenerator { get; set; }

		public void MdiChildOpened(Form child)
		{
			if (child == null || this.previews.ContainsKey(child) || !TaskbarManager.IsPlatformSupported)
				return;

			TabbedThumbnail preview = new TabbedThumbnail(this.mainForm.Handle, child);
			preview.Title = child.Text;
			preview.TabbedThumbnailBitmapRequested += (sender, e) =>
			{
				Func<Form, Bitmap> generator = this.PreviewGenerator;
				if (generator == null)
					return;
				using (Bitmap bitmap = generator(child))
				{
					if (bitmap != null)
					{
						preview.SetImage(bitmap);
						e.Handled = true;
					}
				}
			};
			preview.TabbedThumbnailActivated += (sender, e) =>
			{
				if (this.mainForm.WindowState == FormWindowState.Minimized)
					this.mainForm.WindowState = FormWindowState.Normal;
				this.mainForm.Activate();
				child.Activate();
			};
			preview.TabbedThumbnailClosed += (sender, e) =>
			{
				// The taskbar has dropped the thumbnail already; only the window is left to close.
				this.previews.Remove(child);
				child.Close();
			};
			child.TextChanged += (sender, e) => preview.Title = child.Text;
			child.FormClosed += (sender, e) =>
			{
				if (this.previews.Remove(child))
					TaskbarManager.Instance.TabbedThumbnail.RemoveThumbnailPreview(preview);
			};

			TaskbarManager.Instance.TabbedThumbnail.AddThumbnailPreview(preview);
			this.previews.Add(child, preview);
		}

		public void MdiChildActivatet(Form child)
		{
			TabbedThumbnail preview;
			if (child != null && this.previews.TryGetValue(child, out preview))
				TaskbarManager.Instance.TabbedThumbnail.SetActiveTab(preview);
		}
	}
}
