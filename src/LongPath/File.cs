using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Utilities.LongPath
{
    /// <summary>
    /// File checks that also work for paths of MAX_PATH (260) characters or more on Windows, where
    /// such a path is passed to the system with the \\?\ prefix.
    /// </summary>
    public static class File
    {
        private const Int32 MaxPath = 260;
        private const UInt32 InvalidFileAttributes = 0xFFFFFFFF;
        private const UInt32 FileAttributeDirectory = 0x10;

        /// <summary>
        /// True when path names an existing file; a folder, an empty path or a missing file give
        /// false.
        /// </summary>
        public static Boolean Exists(String path)
        {
            if (path == null || path.Length < MaxPath || Path.DirectorySeparatorChar != '\\')
            {
                return System.IO.File.Exists(path);
            }

            // A UNC path "\\server\share" takes the form "\\?\UNC\server\share".
            String longPath = path.StartsWith(@"\\?\") ? path : path.StartsWith(@"\\") ? @"\\?\UNC\" + path.Substring(2) : @"\\?\" + path;
            UInt32 attributes = GetFileAttributes(longPath);
            return attributes != InvalidFileAttributes && (attributes & FileAttributeDirectory) == 0;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern UInt32 GetFileAttributes(String lpFileName);
    }
}
