/*
 * The shell's system image list of one icon size: the icon index the shell gives a file, and the
 * icon handle for an index. An icon handle belongs to the caller, who frees it with DestroyIcon.
 */
using System;
using System.Runtime.InteropServices;

namespace ObdaRa.Shared.Tools.Imaging
{
    /// <summary>
    /// The values are the shell's SHIL_* constants.
    /// </summary>
    internal enum SysImageListSize
    {
        extraLargeIcons = 0x2
    }

    internal sealed class SysImageList : IDisposable
    {
        private const uint SHGFI_SYSICONINDEX = 0x4000;
        private const int ILD_TRANSPARENT = 0x1;
        private static readonly Guid IID_IImageList = new Guid("46EB5926-582E-4017-9FDF-E8998DAA0950");

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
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

        [DllImport("shell32.dll", EntryPoint = "#727")]
        private static extern int SHGetImageList(int iImageList, ref Guid riid, out IntPtr ppv);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("comctl32.dll")]
        private static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, int flags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// The image list interface the shell hands out also serves as the image list handle.
        /// </summary>
        private IntPtr imageList;

        public SysImageList(SysImageListSize size)
        {
            Guid iid = IID_IImageList;
            int hr = SHGetImageList((int)size, ref iid, out imageList);
            if (hr != 0)
                Marshal.ThrowExceptionForHR(hr);
        }

        public int IconIndex(string fileName)
        {
            SHFILEINFO info = new SHFILEINFO();
            IntPtr result = SHGetFileInfo(fileName, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_SYSICONINDEX);
            if (result == IntPtr.Zero)
                return -1;

            return info.iIcon;
        }

        /// <summary>
        /// IntPtr.Zero for an index the list does not hold.
        /// </summary>
        public IntPtr IconHandle(int index)
        {
            if (index < 0)
                return IntPtr.Zero;

            return ImageList_GetIcon(imageList, index, ILD_TRANSPARENT);
        }

        public void Dispose()
        {
            if (imageList != IntPtr.Zero)
            {
                Marshal.Release(imageList);
                imageList = IntPtr.Zero;
            }
        }
    }
}
