namespace PelveNex.Profiles.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using PelveNex.CorrectionEngine.Interfaces.Calibration;
    using PelveNex.Profiles.Interfaces;
    using Xunit;

    // With the stand-in engine a module is known by its file (id = file name) and holds no
    // calibration data, so these tests go through the manager's listing, events and id rules.
    public class ProfilesManagerTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "profiles-tests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private class Config : IProfilesConfig
        {
            public string CafRootDirectory { get; set; }

            public string CafDbFilePath { get; set; }

            public string CafFilesDirectory { get; set; }
        }

        [Fact]
        public void Adding_the_modules_folder_reports_each_caf_file_and_lists_the_readable_profiles()
        {
            var config = new Config { CafRootDirectory = root, CafDbFilePath = Path.Combine(root, "CAFList110.db"), CafFilesDirectory = Path.Combine(root, "Modules") };
            Directory.CreateDirectory(config.CafFilesDirectory);
            File.WriteAllText(config.CafDbFilePath, "catalogue");
            File.WriteAllText(Path.Combine(config.CafFilesDirectory, "10234_AB12.caf"), "module");
            File.WriteAllText(Path.Combine(config.CafFilesDirectory, "lens.caf"), "module");
            File.WriteAllText(Path.Combine(config.CafFilesDirectory, "notes.txt"), "not a module");

            var manager = new ProfilesManager(config, new CafListHelper());
            var events = new List<Tuple<LoadCafState, object>>();
            manager.LoadCafStateChanged += (state, data) => events.Add(Tuple.Create(state, data));

            Assert.True(manager.AddCafsFromDefaultDirectory());

            // Started with the count of .caf files, Loading then Loaded or Error for each, Ended.
            Assert.Equal(Tuple.Create(LoadCafState.AddingCafsStarted, (object)2), events.First());
            Assert.Equal(LoadCafState.AddingCafsEnded, events.Last().Item1);
            Assert.Equal(2, events.Count(e => e.Item1 == LoadCafState.CafLoading));
            Assert.Contains(events, e => e.Item1 == LoadCafState.CafLoaded && (string)e.Item2 == "10234_AB12");
            // An id without digits has no numeric id: the file is reported and skipped.
            Assert.Contains(events, e => e.Item1 == LoadCafState.CafLoadError && e.Item2 is FormatException);

            Assert.Equal(1, manager.CountProfiles);
            IProfile profile = manager.GetProfile("10234_AB12");
            Assert.Equal(1023412, profile.NumericId);
            Assert.Equal(new[] { profile }, manager.AllowedProfiles);

            // The same id again changes nothing.
            Assert.False(manager.AddCafsFromFiles(new[] { profile.FilePath }));
            Assert.Throws<DirectoryNotFoundException>(() => manager.AddCafsFromDirectory(Path.Combine(root, "gone")));
        }
    }
}
