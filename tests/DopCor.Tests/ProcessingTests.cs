namespace DopCor.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;
    using LandeZa.OpticsPro.OutputSettings;
    using LandeZa.OpticsPro.Processing;
    using PelveNex.DopCor;
    using PelveNex.DopCor.Interfaces;
    using PelveNex.DopCor.OutputSettings;
    using PelveNex.Extensibility;
    using Solvanex.Correction.ICC;
    using Xunit;

    /// <summary>The service as Remote.DopCor is, without the WCF session (no callback channel).</summary>
    class LocalProcessInfo : PelveNex.DopCor.Base.ProcessInfo
    {
    }

    class LocalDopCor : PelveNex.DopCor.Base.DopCor<LocalProcessInfo>
    {
    }

    /// <summary>What the main program's DopCorInitOptionsImpl hands over (it reads the running engine's settings).</summary>
    class InitOptions : IDopCorInitOptions
    {
        public ushort TileMemoryPoolSize { get { return 256; } }
        public ushort AlgoMemoryPoolSize { get { return 512; } }
        public ushort MaxProcessingThreads { get { return 2; } }
        public string CafsFolderPath { get { return null; } }
        public string CafsDatabase { get { return null; } }
        public bool UseGpuAcceleration { get { return false; } }
        public bool UseOpenCLAcceleration { get { return false; } }
        public bool UseTileManager { get { return false; } }
        public bool UseVolatile { get { return false; } }
    }

    /// <summary>Its own service type, so its once-per-process setup has not run yet.</summary>
    class RetriedDopCor : PelveNex.DopCor.Base.DopCor<RetriedProcessInfo>
    {
    }

    class RetriedProcessInfo : PelveNex.DopCor.Base.ProcessInfo
    {
    }

    /// <summary>Options whose reading fails, so the setup fails.</summary>
    class FailingInitOptions : IDopCorInitOptions
    {
        public ushort TileMemoryPoolSize => throw new InvalidOperationException();
        public ushort AlgoMemoryPoolSize => throw new InvalidOperationException();
        public ushort MaxProcessingThreads => throw new InvalidOperationException();
        public string CafsFolderPath => throw new InvalidOperationException();
        public string CafsDatabase => throw new InvalidOperationException();
        public bool UseGpuAcceleration => throw new InvalidOperationException();
        public bool UseOpenCLAcceleration => throw new InvalidOperationException();
        public bool UseTileManager => throw new InvalidOperationException();
        public bool UseVolatile => throw new InvalidOperationException();
    }

    // DopCor.exe's job: one source image and its output settings give the saved files. Under Mono
    // the engine's image classes load with the test facade of PresentationCore (see the csproj).
    public class ProcessingTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dopcor-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string source;

        public ProcessingTests()
        {
            Directory.CreateDirectory(folder);
            source = Path.Combine(folder, "IMG_1.jpg");
            using (var bitmap = new Bitmap(8, 6))
            {
                bitmap.SetPixel(2, 3, Color.Red);
                bitmap.Save(source, ImageFormat.Jpeg);
            }
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void A_job_saves_the_image_beside_its_source_and_never_overwrites_it()
        {
            // As DopCor.exe starts: its modules in the locator. Under Mono the catalog of the ICC
            // part (it holds a WPF control) fails, so its correction is also registered by type.
            Program.RegisterModules();
            ServiceLocatorInitializer.Registry.RegisterType(typeof(IICCCorrection).Assembly.GetType("Solvanex.Correction.ICC.ICCCorrection"));
            ServiceLocatorInitializer.Initialize();
            var output = new FileOutputSettings { Suffix = "_dx", FormatType = OutputFormatType.Tiff };
            var parameters = new Dictionary<string, object> { { "UserRotation", 1 }, { "LoadRotation", 3 }, { "UserExifRating", 4 } };
            var settings = new ProcessSettings(source, parameters, new IFileOutputSettings[] { output }, false);
            var dopCor = new LocalDopCor();
            IProcessInfo finished = null;
            dopCor.ProcessFinished += (sender, info) => finished = info;

            // Refused until initialised, and initialised once.
            Assert.False(dopCor.Process(settings));
            Assert.True(dopCor.Init(new InitOptions()));
            Assert.False(dopCor.Init(new InitOptions()));

            bool done = dopCor.Process(settings);

            Assert.True(done, string.Join(Environment.NewLine, finished.Errors));
            string saved = Path.Combine(folder, "IMG_1_dx.tif");
            Assert.Equal(saved, finished.SavedImages[output]);
            using (var image = new Bitmap(saved))
            {
                Assert.Equal(new Size(8, 6), image.Size);
            }
            // Quarter turns: user 1 - load 3 gives 2.
            Assert.Equal((short)2, parameters["OutputRotation"]);
            Assert.Equal(DopCorStatus.Idle, dopCor.Status);

            // Same output again without unique naming: the job reports the existing file.
            Assert.False(dopCor.Process(settings));
            var error = Assert.IsType<SaveImageException>(finished.Errors.Single());
            Assert.Equal("A file with the same name already exists", error.Message);
        }

        [Fact]
        public void After_a_failed_setup_the_next_instance_runs_it_again()
        {
            Assert.False(new RetriedDopCor().Init(new FailingInitOptions()));
            Assert.False(new RetriedDopCor().Init(new FailingInitOptions()));
        }

        [Fact]
        public void The_output_name_is_the_source_name_with_its_suffixes_and_the_format_extension()
        {
            var output = new FileOutputSettings
            {
                Suffix = "_dx",
                UseVirtualCopySuffix = true,
                SuffixForSnaphot = "v2",
                UseRawOrRgbSuffix = true,
                RawSuffix = "_raw",
                RgbSuffix = "_rgb",
            };

            // A JPEG source is RGB: its suffix is the RGB one.
            Assert.Equal(Path.Combine(folder, "IMG_1_dx_v2_rgb.jpg"), ImageSaver.GetOutputFilePath(source, output));

            // A destination folder counts only when the original folder is not used; a relative one
            // is under the source folder.
            output.DestinationFolder = "out/";
            output.FormatType = OutputFormatType.Dng;
            Assert.Equal(Path.Combine(folder, "IMG_1_dx_v2_rgb.dng"), ImageSaver.GetOutputFilePath(source, output));
            output.DestinationIsOriginalFolder = false;
            Assert.Equal(Path.Combine(folder, "out", "IMG_1_dx_v2_rgb.dng"), ImageSaver.GetOutputFilePath(source, output));

            // A full output path wins over every rule; no source gives no name.
            output.FullOutputPath = Path.Combine(folder, "chosen.tif");
            Assert.Equal(output.FullOutputPath, ImageSaver.GetOutputFilePath(source, output));
            Assert.Null(ImageSaver.GetOutputFilePath(string.Empty, new FileOutputSettings()));
        }

        [Fact]
        public void A_taken_output_name_is_numbered_past_files_and_names_reserved_in_the_batch()
        {
            var output = new FileOutputSettings { Suffix = "_dx" };
            string plain = Path.Combine(folder, "IMG_1_dx.jpg");

            Assert.Equal(plain, ImageSaver.GetUniqueOutputFilePath(source, output, new string[0]));

            File.WriteAllText(plain, string.Empty);
            string first = Path.Combine(folder, "IMG_1_dx-1.jpg");
            Assert.Equal(first, ImageSaver.GetUniqueOutputFilePath(source, output, new string[0]));
            Assert.Equal(Path.Combine(folder, "IMG_1_dx-2.jpg"), ImageSaver.GetUniqueOutputFilePath(source, output, new[] { first }));
        }
    }
}
