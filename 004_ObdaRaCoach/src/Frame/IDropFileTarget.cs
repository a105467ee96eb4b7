/*
 * A window that opens files handed to it: files dropped on it (DragDropManager), given on the
 * command line, or sent by a second instance of the program.
 */
using System;

namespace ObdaRa.Coach.Frame
{
	public interface IDropFileTarget
	{
		void OpenFiles(Array filenames);
	}
}
