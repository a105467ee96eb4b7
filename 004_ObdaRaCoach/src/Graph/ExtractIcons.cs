/*
 * Gets the icon the shell shows for a file, for link items and the link and picture pages. The
 * shell is asked first (SHGetFileInfo); where there is no Windows shell, the icon associated with
 * an existing file is taken instead. A file that cannot be found gives null, and GetIconOrError
 * turns that into the system error icon, so callers always have something to draw.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace ObdaRa.Coach.Controls
{
    public static class ExtractIcons
    {
        private const uint SHGFI_ICON = 0x000000100;
        private const uint SHGFI_LARGEICON = 0x000000000;
        private const uint SHGFI_SMALLICON = 0x000000001;
        private const uint SHGFI_LINKOVERLAY = 0x000008000;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// The shell icon of the file with the link arrow over it.
        /// </summary>
        public static Icon GetIcon(string fileName, bool smallIcon)
        {
            return GetIcon(fileName, smallIcon, true);
        }

        /// <summary>
        /// The shell icon of the file (16x16 when smallIcon, else 32x32), with or without the link
        /// arrow; null for an empty name or a file the shell does not know.
        /// </summary>
        public static Icon GetIcon(string fileName, bool smallIcon, bool linkOverlay)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;

            try
            {
                uint flags = SHGFI_ICON | (smallIcon ? SHGFI_SMALLICON : SHGFI_LARGEICON);
                if (linkOverlay)
                    flags |= SHGFI_LINKOVERLAY;

                SHFILEINFO info = new SHFILEINFO();
                IntPtr result = SHGetFileInfo(fileName, 0, ref info, (uint)Marshal.SizeOf(info), flags);
                if (result == IntPtr.Zero || info.hIcon == IntPtr.Zero)
                    return null;

                // The handle belongs to the caller of SHGetFileInfo: keep a copy, free the handle.
                Icon icon = (Icon)Icon.FromHandle(info.hIcon).Clone();
                DestroyIcon(info.hIcon);
                return icon;
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }

            // No Windows shell here.
            if (!File.Exists(fileName))
                return null;
            return Icon.ExtractAssociatedIcon(fileName);
        }

        /// <summary>
        /// The given icon, or the system error icon when there is none.
        /// </summary>
        public static Icon GetIconOrError(Icon icon)
        {
            if (icon != null)
                return icon;
            return SystemIcons.Error;
        }
    }
}
