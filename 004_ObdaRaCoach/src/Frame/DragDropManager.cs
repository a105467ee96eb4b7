/*
 * Lets files be dropped on a window. Setting Parent switches dropping on for that control and for
 * the MDI client area inside it (which covers an MDI container's free space), and off again for the
 * previous parent. Only file drops are accepted, as copies; the dropped file names are handed to
 * the parent's IDropFileTarget.OpenFiles after the drop has completed, so the program the files
 * were dragged from is not kept waiting while the documents open.
 */
using System;
using System.Windows.Forms;

namespace ObdaRa.Coach.Frame
{
	public class DragDropManager
	{
		private Control parent;

		public Control Parent
		{
			get { return this.parent; }
			set
			{
				if (this.parent == value)
					return;
				if (this.parent != null)
					Detach(this.parent);
				this.parent = value;
				if (this.parent != null)
					Attach(this.parent);
			}
		}

		private void Attach(Control control)
		{
			foreach (Control target in DropTargets(control))
			{
				target.AllowDrop = true;
				target.DragEnter += new DragEventHandler(Target_DragEnter);
				target.DragOver += new DragEventHandler(Target_DragEnter);
				target.DragDrop += new DragEventHandler(Target_DragDrop);
			}
		}

		private void Detach(Control control)
		{
			foreach (Control target in DropTargets(control))
			{
				target.AllowDrop = false;
				target.DragEnter -= new DragEventHandler(Target_DragEnter);
				target.DragOver -= new DragEventHandler(Target_DragEnter);
				target.DragDrop -= new DragEventHandler(Target_DragDrop);
			}
		}

		/// <summary>
		/// The control itself and its MDI client, which receives the drops on an MDI container.
		/// </summary>
		private static Control[] DropTargets(Control control)
		{
			foreach (Control child in control.Controls)
			{
				if (child is MdiClient)
					return new Control[] { control, child };
			}
			return new Control[] { control };
		}

		private void Target_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data != null && e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}

		private void Target_DragDrop(object sender, DragEventArgs e)
		{
			IDropFileTarget target = this.parent as IDropFileTarget;
			if (target == null || e.Data == null)
				return;
			Array files = e.Data.GetData(DataFormats.FileDrop) as Array;
			if (files == null || files.Length == 0)
				return;
			this.parent.BeginInvoke(new Action<Array>(target.OpenFiles), new object[] { files });
		}
	}
}
