/*
 * Tests the ICC profile list and the ICC correction's settings. TestIccProfile and
 * TestIccProfilesCollection give the generic base classes concrete types and keep the serialized
 * list in the static Stored field, so a second collection made in the same test reads what the
 * first one wrote. The constructor gives each test a fresh temp folder and clears Stored, and
 * Dispose deletes the folder. WriteProfile puts minimal 128-byte profile files in it. The second
 * test composes the settings service with MEF and writes the correction's values through its
 * parameters.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.ICC;
using Solvanex.Correction.ICC.IccProfiles;
using Xunit;

namespace Dop.Correction.ICC.Tests
{
    [DataContract]
    public class TestIccProfile : IccProfile<TestIccProfile>
    {
    }

    // Keeps the serialized list in memory where the parts keep it in their application settings.
    public class TestIccProfilesCollection : IccProfilesCollectionBase<TestIccProfile>
    {
        /// <summary>
        /// Static, so every instance and test shares it. The test constructor resets it so lists
        /// don't carry over between tests.
        /// </summary>
        public static string Stored;

        protected override string SerializedProfiles
        {
            get { return Stored; }
            set { Stored = value; }
        }
    }

    public class IccTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own uniquely named
        /// folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "icc-tests-" + Guid.NewGuid().ToString("N"));

        public IccTests()
        {
            Directory.CreateDirectory(folder);
            TestIccProfilesCollection.Stored = null;
        }

        public void Dispose()
        {
            // The recursive delete also removes the profile files written into the folder.
            Directory.Delete(folder, true);
        }

        // An ICC header: profile size, then the 'acsp' signature at byte 36.
        private string WriteProfile(string name)
        {
            var header = new byte[128];
            // The big-endian size in bytes 0 to 3 is 128, which matches the array length.
            header[3] = 128;
            System.Text.Encoding.ASCII.GetBytes("acsp").CopyTo(header, 36);
            var path = Path.Combine(folder, name);
            File.WriteAllBytes(path, header);
            return path;
        }

        [Fact]
        public void ProfileListIsStoredAndDropsProfilesWhoseFileIsGone()
        {
            var srgb = WriteProfile("display.icc");
            var adobe = WriteProfile("print.icm");

            var profiles = new TestIccProfilesCollection();
            profiles.Add(new TestIccProfile { FilePath = srgb });
            profiles.Add(new TestIccProfile { FilePath = adobe });
            // The same path is added a second time. The count of 2 shows the duplicate was not
            // added.
            profiles.Add(new TestIccProfile { FilePath = srgb });
            Assert.Equal(2, profiles.Count);
            Assert.Equal("Import ICC Profile", TestIccProfile.Empty.ToString());

            File.Delete(adobe);
            // The new collection reads Stored. The last assertion shows that the profile whose
            // file is gone is dropped and the list is written back without it.
            var reloaded = new TestIccProfilesCollection();

            Assert.Equal(new[] { srgb }, reloaded.Select(p => p.FilePath));
            Assert.DoesNotContain("print.icm", TestIccProfilesCollection.Stored);
        }

        [Fact]
        public void IccCorrectionIsReadByTheSettingsService()
        {
            // The program finds ICCCorrection in its catalog (a TypeCatalog here: the assembly
            // also holds a WPF control, which Mono can't load).
            var iccCorrection = typeof(IICCCorrection).Assembly.GetType("Solvanex.Correction.ICC.ICCCorrection");
            var catalog = new AggregateCatalog(
                new AssemblyCatalog(typeof(ICorrectionSettingsService).Assembly),
                new TypeCatalog(iccCorrection));
            // GetExportedValue takes the single IService export in the combined catalog. MEF
            // throws if it finds none or more than one.
            var service = (ICorrectionSettingsService)new CompositionContainer(catalog).GetExportedValue<IService>();
            service.InitService();

            var settings = new Dictionary();
            var parameters = service.GetParameters(settings);
            // Fresh settings have no output profile.
            Assert.False(parameters.GetCorrectionParameter<IICCCorrection>(c => c.OutputICCProfile).HasValue);

            parameters.GetCorrectionParameter<IICCCorrection>(c => c.OutputICCProfile).SetValue("AdobeRGB", true);
            // The enum value RelativeColorimetric is stored as the string the final assertion
            // expects.
            parameters.GetCorrectionParameter<IICCCorrection>(c => c.RenderingIntent).SetValue(RenderingIntent.RelativeColorimetric, true);

            Assert.Equal("AdobeRGB", settings["OutputICCProfile"]);
            Assert.Equal("Relative", settings["RenderingIntent"]);
        }
    }
}
