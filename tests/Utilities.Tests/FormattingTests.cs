using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Utilities.Formatting;
using Xunit;

namespace Utilities.Tests
{
    public class FormattingTests
    {
        [Fact]
        public void FormatAsExplorerFileSize_TruncatesInBinaryUnits()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("1.43 MB", 1500000L.FormatAsExplorerFileSize());
                Assert.Equal("976 KB", 1000000L.FormatAsExplorerFileSize());
                Assert.Equal("999 B", 999L.FormatAsExplorerFileSize());
                Assert.Equal("-", (-1L).FormatAsExplorerFileSize());
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void ToFormattedString_ShowsLargestUnitAndTheTwoBelow()
        {
            Assert.Equal("1 days, 2 hours, 3 minutes", new TimeSpan(1, 2, 3, 4).ToFormattedString());
            Assert.Equal("3 minutes, 4 seconds", new TimeSpan(0, 0, 3, 4).ToFormattedString());
            Assert.Equal(string.Empty, TimeSpan.Zero.ToFormattedString());
        }

        [Fact]
        public void EnsureTwoDigits_PadsSingleDigits()
        {
            Assert.Equal("05", 5.EnsureTwoDigits());
            Assert.Equal("12", 12.EnsureTwoDigits());
        }

        [Fact]
        public void EnsureValidFileName_NumbersTheNameWhileTheFileExists()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Assert.Equal(Path.Combine(folder, "name.ext"), FilenameFormatting.EnsureValidFileName(folder, "name.ext"));

                File.WriteAllText(Path.Combine(folder, "name.ext"), "taken");
                Assert.Equal(Path.Combine(folder, "name (2).ext"), FilenameFormatting.EnsureValidFileName(folder, "name.ext"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ConvertEndianess_ReversesBytePairs()
        {
            Assert.Equal("C3B2A1", HashFormatting.ConvertEndianess("A1B2C3"));
            Assert.Null(HashFormatting.ConvertEndianess(null));
        }

        [Fact]
        public void ToFriendlyString_ShowsBuildOnlyWhenSetOrAsked()
        {
            Assert.Equal("1.2", new Version(1, 2).ToFriendlyString());
            Assert.Equal("1.2.3", new Version(1, 2, 3).ToFriendlyString());
            Assert.Equal("1.2.0", new Version(1, 2).ToFriendlyString(true));
        }
    }
}
