/*
 * Builds file names. One helper zero-pads small numbers; the other finds a free path by adding a
 * numbered suffix until the existence check returns false.
 */
namespace Utilities.Formatting
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using log4net;

    public static class FilenameFormatting
    {
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static String EnsureTwoDigits(this Int32 number)
        {
            StringBuilder sb = new StringBuilder();
            // Numbers below 10 get a leading zero, so 7 becomes 07 and 12 stays 12.
            if (number < 10)
            {
                sb.Append("0");
            }
            sb.Append(number);

            return sb.ToString();
        }

        public static String EnsureValidFileName(String directoryPath, String desiredFileName, Func<String, Boolean> fileExists = default)
        {
            String fullPath = Path.Combine(directoryPath, desiredFileName);
            Int32 iteration = 1;

            // With no check passed in, LongPath.File.Exists decides whether a path is taken.
            fileExists = fileExists == null ? LongPath.File.Exists : fileExists;

            while (fileExists(fullPath))
            {
                iteration++;
                m_Logger.Info($"Filename: '{desiredFileName}' already exits, applying increment logic");

                String extension = Path.GetExtension(desiredFileName);
                // The suffix is rebuilt from the desired name each round, so report.txt becomes
                // report (2).txt, then report (3).txt, rather than stacking suffixes. For a.tar.gz
                // only .gz counts as the extension.
                String filename = desiredFileName.Substring(0, desiredFileName.Length - extension.Length) + $" ({iteration})";

                filename = filename + extension;
                fullPath = Path.Combine(directoryPath, filename);
            }

            return fullPath;
        }
    }
}
