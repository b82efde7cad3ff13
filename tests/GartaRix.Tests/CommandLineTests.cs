/*
 * Checks how AppStartup turns arguments into Options: loose paths keep only existing files, "-m"
 * sets the mode, "-f" reads paths from a list file, and mixing loose paths with "-f" gives null
 * Options. xUnit builds a fresh instance, and so a fresh folder, for each test and calls Dispose
 * after it.
 */
using System;
using System.IO;
using LandeZa.OpticsPro;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// The program's command line (jobs A3, A4), read at start by <see cref="AppStartup"/> with
    /// 039's options: image files, a -f file list, a -m mode.
    /// </summary>
    public class CommandLineTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix keeps separate runs from sharing or reusing a folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "GartaRixCommandLine-" + Guid.NewGuid().ToString("N"));
        private readonly string first;
        private readonly string second;
        private readonly string missing;
        private readonly string list;

        public CommandLineTests()
        {
            Directory.CreateDirectory(folder);
            first = Path.Combine(folder, "first.nef");
            second = Path.Combine(folder, "second.jpg");
            missing = Path.Combine(folder, "missing.jpg");
            list = Path.Combine(folder, "list.txt");
            // Empty files are enough here because only each path's existence is checked.
            File.WriteAllText(first, "");
            File.WriteAllText(second, "");
            // The missing path sits between the two real ones, so each expected result {first,
            // second} shows it dropped and the order kept.
            File.WriteAllLines(list, new[] { first, missing, second });
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void FilesGivenOneByOneAreOpenedWhenTheyExist()
        {
            var options = new AppStartup(new[] { first, missing, second }).Options;

            Assert.Equal(new[] { first, second }, options.Files);
            Assert.Null(options.Mode);
        }

        [Fact]
        public void LightroomModeTakesTheFilesOfTheList()
        {
            var options = new AppStartup(new[] { "-m", "lightroom", "-f", list }).Options;

            Assert.Equal("lightroom", options.Mode);
            Assert.Equal(new[] { first, second }, options.Files);
        }

        [Fact]
        public void FilesMixedWithAFileListAreRefused()
        {
            // The program then starts without its command line.
            Assert.Null(new AppStartup(new[] { first, "-f", list }).Options);
        }
    }
}
