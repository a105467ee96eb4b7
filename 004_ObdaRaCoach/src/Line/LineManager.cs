/*
 * Entry point to the program's lines: the default line of the line tool, and the line library
 * collection, which lives in the file named by CoachOpt.LineLibFile. Every call to GetLineLibColl
 * reads the file again, so a caller works on its own copy until it saves it.
 */
using System.Drawing;

using ObdaRa.Coach.Options;
using ObdaRa.Coach.Utils;

namespace ObdaRa.Coach.Line
{
	public static class LineManager
	{
		/// <summary>
		/// A plain straight black line of width 1 without decorations, 100 by 20 units, as the
		/// template of the line tool.
		/// </summary>
		public static Line CreateDefaultLine()
		{
			Line line = Helpers.CreateLine(LnType.Straight, 2, new Rectangle(0, 0, 100, 20));
			line.IsActive = true;
			return line;
		}

		/// <summary>
		/// A missing file gives an empty collection.
		/// </summary>
		public static LineLibColl GetLineLibColl()
		{
			return LineLibColl.LoadLineLibsFromFile(CoachOpt.LineLibFile);
		}

		public static void SaveLineLibColl(LineLibColl lineLibColl)
		{
			lineLibColl.SaveToFile(CoachOpt.LineLibFile);
		}
	}
}
