/*
 * Each test gets its own temporary folder holding an 8×6 JPEG named IMG_1.jpg, and Dispose deletes
 * the folder. CreateTask turns that file into one export item, puts it in a session with the given
 * output settings, and asks the task factory for a task. The processing-service mock passes every
 * queued item to ProcessInDopCor, which runs one engine shared by the whole test process. The
 * processing checker receives the same notification mock, so a test controls what happens when an
 * output name is already taken. Export runs such a task and checks that it finished; the licence
 * test only builds a session and its view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using FileExport.Interfaces;
using FileExport.Plugin;
using FileExport.ViewModels;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.OutputSettings;
using LandeZa.OpticsPro.Processing;
using Moq;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DataBinding.Helpers.Lock;
using PelveNex.DopCor.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.ICC;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Export.Interfaces.ProcessingChecker;
using Solvanex.Export.Interfaces.Tasks;
using Xunit;

namespace FileExport.Tests
{
    /// <summary>
    /// Empty subclass whose only use is as the process-info type argument of LocalDopCor.
    /// </summary>
    internal class LocalProcessInfo : PelveNex.DopCor.Base.ProcessInfo
    {
    }

    /// <summary>
    /// Gives the generic engine base a closed type with no members of its own, which
    /// ProcessInDopCor creates once and keeps in dopCor.
    /// </summary>
    internal class LocalDopCor : PelveNex.DopCor.Base.DopCor<LocalProcessInfo>
    {
    }

    /// <summary>
    /// G5: export to disk. The plug-in's factories build the session and the tasks; the processing
    /// service hands each item to DopCor in-process (under Mono the main program can't reach the
    /// DopCor process), as the service's worker does.
    /// </summary>
    public class FileExportTests : IDisposable
    {
        /// <summary>
        /// Guards both the one-time engine start and every Process call, because dopCor is static
        /// and xUnit can run test classes in parallel.
        /// </summary>
        private static readonly object DopCorLock = new object();
        /// <summary>
        /// Stays null until the first item is queued; after that every test in the process reuses
        /// the same started engine.
        /// </summary>
        private static LocalDopCor dopCor;

        /// <summary>
        /// xUnit creates a new instance for each test, so each test writes into its own folder and
        /// outputs cannot collide across tests.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "fileexport-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string source;

        public FileExportTests()
        {
            // The source is a real file on disk because the engine reads it from this path.
            Directory.CreateDirectory(this.folder);
            this.source = Path.Combine(this.folder, "IMG_1.jpg");
            // A blank 8×6 bitmap is enough, since the tests check output file names and contents,
            // not pixels.
            using (var bitmap = new Bitmap(8, 6))
            {
                bitmap.Save(this.source, ImageFormat.Jpeg);
            }
        }

        public void Dispose()
        {
            // The recursive delete also removes every output the export wrote next to the source.
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void Each_enabled_output_is_written_beside_the_source_and_a_taken_name_is_numbered()
        {
            // The suffix is added to the source's base name and the result is written in the
            // source's folder: IMG_1.jpg with _dx gives IMG_1_dx.jpg. The TIFF output is disabled,
            // so IMG_1_print.tif must not appear.
            var jpeg = new FileOutputSettings { OutputName = "Web", Suffix = "_dx", FormatType = OutputFormatType.Jpeg, Enabled = true };
            var tiff = new FileOutputSettings { OutputName = "Print", Suffix = "_print", FormatType = OutputFormatType.Tiff, Enabled = false };
            var notification = new Mock<IProcessingNotificationService>();
            // Set up for later conflicts: on the first run no output exists yet, so the prompt
            // must not be shown at all.
            notification.Setup(n => n.ShowConflictMessage(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<int>())).Returns(OverwriteResult.UniqueName);

            this.Export(notification.Object, jpeg, tiff);

            Assert.True(File.Exists(Path.Combine(this.folder, "IMG_1_dx.jpg")));
            Assert.False(File.Exists(Path.Combine(this.folder, "IMG_1_print.tif")));
            notification.Verify(n => n.ShowConflictMessage(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<int>()), Times.Never());

            // Again: the output exists, the user asks for a unique name.
            this.Export(notification.Object, jpeg, tiff);

            // The second run finds IMG_1_dx.jpg already taken. The prompt gets the description's
            // name "File export" as its title, the conflicting file name, and 0 as its last
            // argument.
            notification.Verify(n => n.ShowConflictMessage("File export", "IMG_1_dx.jpg", It.IsAny<string>(), 0), Times.Once());
            // After the UniqueName answer, -1 is appended before the extension, so IMG_1_dx.jpg
            // becomes IMG_1_dx-1.jpg.
            Assert.True(File.Exists(Path.Combine(this.folder, "IMG_1_dx-1.jpg")));
        }

        [Fact]
        public void Nothing_is_exported_when_the_user_cancels_a_conflict()
        {
            // The output name is taken before any task is built, so the conflict comes up while
            // the task is being created.
            File.WriteAllText(Path.Combine(this.folder, "IMG_1_dx.jpg"), "earlier output");
            var notification = new Mock<IProcessingNotificationService>();
            notification.Setup(n => n.ShowConflictMessage(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<int>())).Returns(OverwriteResult.Cancel);

            // When the prompt is cancelled, the factory returns null instead of a task, and the
            // existing file keeps its earlier text.
            Assert.Null(this.CreateTask(notification.Object, new FileOutputSettings { Suffix = "_dx", Enabled = true }));
            Assert.Equal("earlier output", File.ReadAllText(Path.Combine(this.folder, "IMG_1_dx.jpg")));
        }

        [Fact]
        public void Without_the_elite_licence_one_output_only_is_enabled_at_a_time()
        {
            // Both outputs start enabled, which the view model must not allow without the licence.
            var web = new FileOutputSettings { OutputName = "Web", Enabled = true };
            var print = new FileOutputSettings { OutputName = "Print", Enabled = true };
            var outputSettingsManager = new Mock<IDopOutputSettingsManager>();
            outputSettingsManager.Setup(m => m.ActiveOutputSettings).Returns(new ObservableCollection<IFileOutputSettings> { web, print });
            // No items are needed, because the view model only reads the session's output
            // settings.
            var session = (IFileExportSession)new FileExportSessionFactory(outputSettingsManager.Object).Create(new IExportItem[0]);

            // A default Moq mock of the licence feature returns default values for all its
            // members, which is the unlicensed case this test covers.
            var viewModel = new FileExportControlViewModel(session, Mock.Of<IOpticsProEliteFeature>(), Mock.Of<IMainWindowService>());

            // Two enabled outputs collapse to the first one.
            Assert.Equal(new[] { true, false }, viewModel.OutputSettings.Select(x => x.IsEnabled));

            // Enabling the second output selects it and turns the first one off, so exactly one
            // output is enabled at any moment.
            viewModel.OutputSettings[1].IsEnabled = true;

            Assert.Same(viewModel.OutputSettings[1], viewModel.SelectedOutputSetting);
            Assert.Equal(new[] { false, true }, viewModel.OutputSettings.Select(x => x.IsEnabled));
            // The only enabled output cannot be disabled, so at least one output always stays on.
            Assert.False(viewModel.SelectedOutputSetting.CanBeDisabled);
        }

        private void Export(IProcessingNotificationService notification, params IFileOutputSettings[] outputs)
        {
            // Execute starts the task. Because the processing mock runs items synchronously, the
            // engine's work happens inside AddItemToQueue.
            IExportTask task = this.CreateTask(notification, outputs);
            task.Execute();
            // The wait is capped at 60000 ms, so a stuck engine fails the test instead of hanging
            // it.
            Assert.True(task.WaitForCompletion(60000));
            Assert.Equal(LandeZa.OpticsPro.Interfaces.Progression.ProgressionStatus.Finished, task.Progression.Status);
        }

        /// <summary>
        /// What the export service does with the file export plug-in once the dialog is accepted.
        /// </summary>
        private IExportTask CreateTask(IProcessingNotificationService notification, params IFileOutputSettings[] outputs)
        {
            var outputSettingsManager = new Mock<IDopOutputSettingsManager>();
            // The outputs passed in become the manager's active settings, which the session
            // factory reads when it builds the session.
            outputSettingsManager.Setup(m => m.ActiveOutputSettings).Returns(new ObservableCollection<IFileOutputSettings>(outputs));
            var statistics = Mock.Of<IProcessingServiceStatistics>();
            // With DefaultValue.Mock, status-service members that return interfaces give back
            // nested mocks instead of null.
            var status = new Mock<IExportStatusService> { DefaultValue = DefaultValue.Mock };
            var processing = new Mock<IProcessingService>();
            // Anything that asks for export items already in the queue gets an empty list.
            processing.Setup(s => s.GetItems<IExportProcessingItem>()).Returns(new IExportProcessingItem[0]);
            // Queuing an item processes it at once, on the thread that queued it.
            processing.Setup(s => s.AddItemToQueue(It.IsAny<INotifiableProcessingItem>(), It.IsAny<ProcessingServicePriority>()))
                      .Callback<INotifiableProcessingItem, ProcessingServicePriority>((item, priority) => ProcessInDopCor(item));
            var description = new Mock<IDescription>();
            // This name becomes the title of the conflict prompt, as the first test verifies.
            description.Setup(d => d.Name).Returns("File export");

            var itemFactory = new FileExportItemFactory(Mock.Of<ISidecarService>(), Mock.Of<IDopFileSourceHandler>());
            // The item is built from the mocked input item and its source; the status controller,
            // correction-settings service and statistics are bare mocks.
            var item = itemFactory.Create(this.DopItem(), Mock.Of<IExportStatusController>(), Mock.Of<ICorrectionSettingsService>(), statistics);
            var session = new FileExportSessionFactory(outputSettingsManager.Object).Create(new[] { item });
            // The checker is built on the same notification and processing mocks, so conflict
            // answers and queuing both go through the mocks set up here.
            var taskFactory = new FileExportTaskFactory(status.Object, processing.Object, CreateChecker(notification, processing.Object), Mock.Of<INoiseCorrectionHelper>(), description.Object);
            return taskFactory.Create(session);
        }

        private IDopItem DopItem()
        {
            var source = new Mock<IDopFileSource>();
            // This is the JPEG written in the constructor, and the path handed to the engine.
            source.Setup(s => s.FullPath).Returns(this.source);
            // As<IDopMetadataHolder> adds a second interface to the same mock object, so casting
            // the source to a metadata holder succeeds and yields empty metadata.
            source.As<IDopMetadataHolder>().Setup(s => s.Metadata).Returns(Mock.Of<IDOPMetadata>());
            var item = new Mock<IDopInputItem>();
            item.Setup(i => i.Name).Returns("IMG_1.jpg");
            item.Setup(i => i.Source).Returns(source.Object);
            // The engine is given settings with no corrections in them.
            item.Setup(i => i.Settings).Returns(new NoCorrections());
            return item.Object;
        }

        /// <summary>
        /// The processing checker as the program gets it: composed by MEF from its own assembly.
        /// </summary>
        private static IProcessingChecker CreateChecker(IProcessingNotificationService notification, IProcessingService processing)
        {
            // Passing true as the second argument makes GetType throw if the type name is not
            // found, instead of returning null.
            var checkerType = typeof(Solvanex.Export.Common.ExportItem).Assembly.GetType("Solvanex.Export.Common.ProcessingChecker.ProcessingChecker", true);
            // A catalog with only this type means the checker's imports can be filled only from
            // the three values composed below; any other required import would make
            // GetExportedValue throw.
            var container = new CompositionContainer(new TypeCatalog(checkerType));
            container.ComposeExportedValue(notification);
            container.ComposeExportedValue(processing);
            container.ComposeExportedValue(Mock.Of<IMainWindowService>());
            return container.GetExportedValue<IProcessingChecker>();
        }

        /// <summary>
        /// The job of the processing service's worker: DopCor processes the item's source with its
        /// correction settings and output settings, and the item is told what was saved.
        /// </summary>
        private static void ProcessInDopCor(INotifiableProcessingItem item)
        {
            lock (DopCorLock)
            {
                // The engine's start-up sequence runs only on the first call; later calls reuse
                // the started engine.
                if (dopCor == null)
                {
                    // As DopCor.exe starts (see DopCor.Tests).
                    PelveNex.DopCor.Program.RegisterModules();
                    // The ICC correction type is looked up by name in the assembly of its
                    // interface and registered alongside the modules, before the locator is
                    // initialized.
                    ServiceLocatorInitializer.Registry.RegisterType(typeof(IICCCorrection).Assembly.GetType("Solvanex.Correction.ICC.ICCCorrection"));
                    ServiceLocatorInitializer.Initialize();
                    dopCor = new LocalDopCor();
                    // The engine is created and initialized only after the locator is ready.
                    dopCor.Init(new InitOptions());
                }

                IProcessInfo finished = null;
                // The handler keeps the info the engine reports for this item. It is attached only
                // for the length of one Process call, and the lock keeps any other item from
                // running in between.
                ProcessNotificationEventHandler onFinished = (sender, info) => finished = info;
                dopCor.ProcessFinished += onFinished;
                // The item is marked InProcess before processing starts; after processing it is
                // marked Processed or Error.
                item.RaiseStatusChanged(ProcessingItemStatus.InProcess);
                // The item's source path, its correction settings and its output settings go to
                // the engine. Both branches below read finished afterwards, so they rely on
                // ProcessFinished having fired before Process returned.
                bool done = dopCor.Process(new ProcessSettings(item.ProcessingSource.FullPath, item.ProcessingSource.GetSettings(), item.OutputSettings, false));
                dopCor.ProcessFinished -= onFinished;
                if (done)
                {
                    // The saved images are reported before the Processed status.
                    item.RaiseImagesSaved(finished.SavedImages);
                    item.RaiseStatusChanged(ProcessingItemStatus.Processed);
                }
                else
                {
                    // Each engine error is raised on the item on its own, and then the status is
                    // set to Error.
                    finished.Errors.ToList().ForEach(item.RaiseException);
                    item.RaiseStatusChanged(ProcessingItemStatus.Error);
                }
            }
        }

        private class InitOptions : IDopCorInitOptions
        {
            /// <summary>
            /// Fixed start-up options for the engine: these pool sizes, at most two processing
            /// threads, no CAFS folder or database, and GPU, OpenCL, tile manager and volatile use
            /// all off.
            /// </summary>
            public ushort TileMemoryPoolSize => 256;
            public ushort AlgoMemoryPoolSize => 512;
            public ushort MaxProcessingThreads => 2;
            public string CafsFolderPath => null;
            public string CafsDatabase => null;
            public bool UseGpuAcceleration => false;
            public bool UseOpenCLAcceleration => false;
            public bool UseTileManager => false;
            public bool UseVolatile => false;
        }

        /// <summary>
        /// An item's correction settings with no correction in them.
        /// </summary>
        private sealed class NoCorrections : Dictionary<string, object>, ICorrectionSettings
        {
            /// <summary>
            /// The event accessors are empty: subscriptions are dropped and none of the three
            /// events is ever raised, because these settings never change.
            /// </summary>
            public event SettingsChangedHandler SettingsChanged { add { } remove { } }

            public event SettingsChangedHandler BeginSettingsChanged { add { } remove { } }

            public event EndSettingsChangedHandler EndSettingsChanged { add { } remove { } }

            /// <summary>
            /// A NullLockHelper serves as the lock object.
            /// </summary>
            public ILockHelper SyncLock { get; } = new NullLockHelper();

            public bool UserModified => false;

            public bool HasOverrides => false;

            /// <summary>
            /// Clone returns a new empty instance, because the empty dictionary is all the state
            /// these settings have.
            /// </summary>
            public ICorrectionSettings Clone() => new NoCorrections();

            object ICloneable.Clone() => this.Clone();

            /// <summary>
            /// Both overloads return 0 whatever the keys are, so every instance hashes the same.
            /// </summary>
            public long ComputeHash() => 0;

            public long ComputeHash(IEnumerable<string> keysToHash) => 0;

            /// <summary>
            /// The serialized form is an empty string.
            /// </summary>
            public string SerializeCorrectionSettings() => string.Empty;
        }
    }
}
