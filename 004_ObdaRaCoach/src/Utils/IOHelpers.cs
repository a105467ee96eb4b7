/*
 * Static file helpers that copy a file with overwrite, create directories and test a path's
 * extension or directory part.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Collections;

namespace ObdaRa.Coach.Utils
{
    public class IOHelpers
    {
        public IOHelpers()
        {
        }

		public static void IOCopyFileTo(string srcFilename, string dstFilename)
		{
			FileInfo fInfo = new FileInfo(srcFilename);
			// Passing true overwrites an existing destination file.
			fInfo.CopyTo(dstFilename, true);
			fInfo = null;
		}

        /// <summary>
        /// Null or empty lists do nothing; Directory.CreateDirectory also creates missing parent
        /// folders and leaves existing ones alone.
        /// </summary>
        private static void IOCreateDirectories(ArrayList directories)
        {
            if (directories == null) return;
            if (directories.Count <= 0) return ;
            
            foreach (string sDirName in directories)
			{
                DirectoryInfo dirInfo = Directory.CreateDirectory(sDirName);
			}
        }

        public static void IOCreateDirectories(string tempDirectoryData, string tempOutputDir)
        {
            IOCreateDirectories(new ArrayList { tempDirectoryData, tempOutputDir});
        }

        public static bool HasExtension(string filename, string searchExtension)
        {
            if (filename == null) return false;
            if (searchExtension == null) return false;
            // Compares case-insensitively; searchExtension needs its leading dot, as in ".txt",
            // because Path.GetExtension returns the extension that way.
            return (Path.GetExtension(filename).ToLower() == searchExtension.ToLower());
        }

        public static bool HasDirectory(string filename)
        {
            if (filename == null) return false;
            // True only when the path has a directory part, so "a\b.txt" gives true and "b.txt"
            // gives false.
            return (Path.GetDirectoryName(filename).Length > 0);
        }
    }
}
