/*
 * Copies a batch of files the way the Windows shell does for the document transfer: pairs of
 * source and target are collected with AddFromTo and copied by Execute, which creates missing
 * target folders and asks before it replaces an existing file. Yes replaces the file, No skips it,
 * and Cancel stops the batch, leaving the files copied so far in place. The questions are owned by
 * Parent when one is set.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using ObdaRa.Shared.Tools;

namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// File operation on a list of source and target files.
	/// </summary>
	public class ShellFileOperation
	{
		/// <summary>
		/// The operation to run on the files.
		/// </summary>
		public enum FO_Func
		{
			FO_COPY = 2
		}

		private FO_Func m_func = FO_Func.FO_COPY;
		private IWin32Window m_parent;
		/// <summary>
		/// Source and target names in the order they were added.
		/// </summary>
		private ArrayList m_from = new ArrayList();
		private ArrayList m_to = new ArrayList();

		public ShellFileOperation()
		{
		}

		/// <summary>
		/// The window that owns the questions of the operation, or null.
		/// </summary>
		public IWin32Window Parent
		{
			get { return m_parent; }
			set { m_parent = value; }
		}

		public FO_Func Func
		{
			get { return m_func; }
			set { m_func = value; }
		}

		/// <summary>
		/// Adds one file: fileFrom is copied to the full target name fileTo.
		/// </summary>
		public void AddFromTo(string fileFrom, string fileTo)
		{
			m_from.Add(fileFrom);
			m_to.Add(fileTo);
		}

		/// <summary>
		/// Runs the operation on all files added. Sources that do not exist are skipped.
		/// </summary>
		public void Execute()
		{
			for (int i = 0; i < m_from.Count; i++)
			{
				string fileFrom = (string)m_from[i];
				string fileTo = (string)m_to[i];
				if (!File.Exists(fileFrom))
				{
					continue;
				}

				if (File.Exists(fileTo))
				{
					// Copying a file onto itself leaves it as it is.
					if (string.Compare(Path.GetFullPath(fileFrom), Path.GetFullPath(fileTo), true) == 0)
					{
						continue;
					}
					string msgText = ResMgr.GetString("Messages_FormImport_AskReplaceFile", Path.GetFileName(fileTo), fileTo, File.GetLastWriteTime(fileTo).ToString("F"), fileFrom, File.GetLastWriteTime(fileFrom).ToString("F"));
					DialogResult dr = AskUser(msgText);
					if (dr == DialogResult.Cancel) return;
					if (dr == DialogResult.No) continue;
				}

				string dirTo = Path.GetDirectoryName(fileTo);
				if (dirTo.Length > 0 && !Directory.Exists(dirTo))
				{
					Directory.CreateDirectory(dirTo);
				}
				File.Copy(fileFrom, fileTo, true);
			}
		}

		private DialogResult AskUser(string text)
		{
			if (m_parent != null)
			{
				return MessageBox.Show(m_parent, text, MsgBox.Caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
			}
			return MsgBox.Show(text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
		}
	}
}
