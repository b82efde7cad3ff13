/*
 * Tests for the export tasks, their progressions, the photo upload task and the processing checker
 * that finds output-name clashes before an export. Each test runs in a fresh temporary folder that
 * the constructor creates and Dispose deletes, and every export item is a mock whose source path
 * points inside that folder. The checker tests build the real checker through MEF and supply
 * mocked notification, processing and main-window services; the answer the notification mock
 * returns decides whether an output is kept or the export stops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Progression;
using LandeZa.OpticsPro.OutputSettings;
using Moq;
using PelveNex.UI;
using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Common.Tasks;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ProcessingChecker;
using Xunit;

namespace Dop.Export.Common.Tests
{
    public class ExportCommonTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each fact, so the GUID gives every test its own folder
        /// and leftovers from one run cannot collide with the next.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ExportCommonTests-" + Guid.NewGuid().ToString("N"));

        public ExportCommonTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            // The delete is recursive, so it also removes files the tests wrote; the existence
            // check skips it when the folder is already gone.
            if (Directory.Exists(this.folder))
            {
                Directory.Delete(this.folder, true);
            }
        }

        [Fact]
        public void BatchTaskRunsItsTasksInOrderAndReportsProgress()
        {
            // A job of two tasks: launch an application, then delete the temporary folder.
            string temporaryFolder = Path.Combine(this.folder, "temp");
            Directory.CreateDirectory(temporaryFolder);
            bool folderExistedAtLaunch = false;
            var runner = new Mock<IProcessRunner>();
            // The callback records true only if "viewer" was launched while the temporary folder
            // still existed, which holds only when the launch runs before the delete task.
            runner.Setup(r => r.Execute(It.IsAny<ProcessStartInfo>()))
                  .Callback<ProcessStartInfo>(info => folderExistedAtLaunch = info.FileName == "viewer" && Directory.Exists(temporaryFolder));

            var batch = new BatchTask(new LaunchApplicationTask(runner.Object, "viewer"), new DeleteDirectoryTask(temporaryFolder));
            var progressValues = new List<double>();
            // Every reported progress value is kept so that its order and count can be checked
            // after the batch ends.
            batch.Progression.ProgressionCurrentChanged += (sender, value) => progressValues.Add(value);

            batch.Execute();

            // The wait has a time limit, so a batch that never finishes fails the test instead of
            // blocking it.
            Assert.True(batch.WaitForCompletion(5000));
            Assert.True(folderExistedAtLaunch);
            Assert.False(Directory.Exists(temporaryFolder));
            Assert.Equal(ProgressionStatus.Finished, batch.Progression.Status);
            Assert.Equal(batch.Progression.Maximum, batch.Progression.Current);
            // The values sorted must equal the values as reported, so progress never goes down; at
            // least two reports means progress moved before the end.
            Assert.Equal(progressValues.OrderBy(v => v), progressValues);
            Assert.True(progressValues.Count >= 2);
        }

        [Fact]
        public void LaunchTaskRejectsAnEmptyApplicationPath()
        {
            // Else its launch failure could not be wrapped in a LaunchApplicationException and the task would never finish.
            Assert.Throws<ArgumentException>(() => new LaunchApplicationTask(new Mock<IProcessRunner>().Object, ""));
        }

        [Fact]
        public void PartsThatAllFinishWithOneFailedEndInError()
        {
            var done = new Mock<IProgression>();
            done.SetupGet(p => p.Status).Returns(ProgressionStatus.Finished);
            var failed = new Mock<IProgression>();
            failed.SetupGet(p => p.Status).Returns(ProgressionStatus.Error);
            failed.SetupGet(p => p.Error).Returns(new InvalidOperationException("upload failed"));

            // One finished part and one failed part: the combined status is Error, and only the
            // finished part counts as finished without errors.
            var progression = new Solvanex.Export.Common.Progression.MultipleProgression(done.Object, failed.Object);

            Assert.Equal(ProgressionStatus.Error, progression.Status);
            Assert.Equal(1, progression.FinishedWithoutErrorsCount);
        }

        [Fact]
        public void AnUploadCancelledBeforeItRunsSendsNothing()
        {
            var client = new Mock<IPhotoUploadClient>();
            var task = new PhotoUploadTask(this.Item("a.jpg"), client.Object, Mock.Of<IPhotoUploadParameters>());

            // Cancel is called before Execute, so the task must check the cancellation before
            // contacting the client.
            task.Cancel();
            task.Execute();

            client.Verify(c => c.UploadPhotoAsync(It.IsAny<IPhotoUploadParameters>()), Times.Never());
            Assert.Equal(ProgressionStatus.Cancelled, task.Progression.Status);
        }

        [Fact]
        public void ResolveConflictsAsksForAnExistingOutputAndDropsAnOutputThatWouldOverwriteAnInput()
        {
            // "a.tif" would be written to "a_b.jpg", which is another item's source; "c.tif" to
            // "c_b.jpg", which already exists.
            File.WriteAllText(Path.Combine(this.folder, "a_b.jpg"), "source");
            File.WriteAllText(Path.Combine(this.folder, "c_b.jpg"), "earlier output");
            // With suffix "_b" and JPEG output in the source folder, the three items would write
            // a_b.jpg, a_b_b.jpg and c_b.jpg.
            var items = new[] { this.Item("a.tif"), this.Item("a_b.jpg"), this.Item("c.tif") };
            var settings = new FileOutputSettings { Suffix = "_b", FormatType = OutputFormatType.Jpeg, DestinationIsOriginalFolder = true };
            var notification = new Mock<IProcessingNotificationService>();
            // Both conflicts are answered Overwrite, so any output dropped below is dropped by the
            // checker itself.
            notification.Setup(n => n.ShowConflictMessage(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<int>()))
                        .Returns(OverwriteResult.Overwrite);
            var description = new Mock<IDescription>();
            description.SetupGet(d => d.Name).Returns("File export");

            var outputs = this.CreateChecker(notification.Object).ResolveConflicts(description.Object, items, new[] { settings }).ToArray();

            // The last argument tells the conflicts apart: 1 when the output is another item's
            // source, 0 when the output file already exists.
            notification.Verify(n => n.ShowConflictMessage("File export", "a_b.jpg", It.IsAny<string>(), 1), Times.Once());
            notification.Verify(n => n.ShowConflictMessage("File export", "c_b.jpg", It.IsAny<string>(), 0), Times.Once());
            // a_b.jpg is missing although the answer was Overwrite, because writing it would
            // destroy the second item's source; c_b.jpg stays because the user agreed to overwrite
            // it.
            Assert.Equal(new[] { "a_b_b.jpg", "c_b.jpg" }, outputs.Select(o => Path.GetFileName(o.OutputSettings.FullOutputPath)));
            Assert.True(outputs.Single(o => o.HasConflict).OutputSettings.OverwriteOutputFile);
        }

        [Fact]
        public void ValidateOutputPathAsksBeforeTwoItemsWriteOneFileAndStopsOnNo()
        {
            Directory.CreateDirectory(Path.Combine(this.folder, "raw"));
            Directory.CreateDirectory(Path.Combine(this.folder, "jpeg"));
            // Same file name in two folders, and one shared destination folder: both would be
            // written to out/p.jpg.
            var items = new[] { this.Item(Path.Combine("raw", "p.tif")), this.Item(Path.Combine("jpeg", "p.tif")) };
            var settings = new FileOutputSettings { FormatType = OutputFormatType.Jpeg, DestinationIsOriginalFolder = false, DestinationFolder = Path.Combine(this.folder, "out") };
            var notification = new Mock<IProcessingNotificationService>();
            // The warning offers Yes and No with No as the default; the mock picks No, so
            // ValidateOutputPath returns false and the export does not start.
            notification.Setup(n => n.ShowMessage(It.IsAny<string>(), It.IsAny<string>(), LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.No))
                        .Returns(LandeZaMessageBoxResult.No);

            Assert.False(this.CreateChecker(notification.Object).ValidateOutputPath(new[] { settings }, items));
            notification.Verify(n => n.ShowMessage(It.IsAny<string>(), It.IsAny<string>(), LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.No), Times.Once());
        }

        [Fact]
        public void ValidateOutputPathAsksBeforeTwoSourcesOfOneFolderWriteOneFile()
        {
            // Different extensions in one folder, converted to JPEG beside their sources, both
            // give p.jpg.
            var items = new[] { this.Item("p.tif"), this.Item("p.png") };
            var settings = new FileOutputSettings { FormatType = OutputFormatType.Jpeg, DestinationIsOriginalFolder = true };
            var notification = new Mock<IProcessingNotificationService>();
            notification.Setup(n => n.ShowMessage(It.IsAny<string>(), It.IsAny<string>(), LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.No))
                        .Returns(LandeZaMessageBoxResult.No);

            Assert.False(this.CreateChecker(notification.Object).ValidateOutputPath(new[] { settings }, items));
        }

        /// <summary>
        /// The checker as the program gets it: composed by MEF from its own assembly.
        /// </summary>
        private IProcessingChecker CreateChecker(IProcessingNotificationService notificationService)
        {
            var processingService = new Mock<IProcessingService>();
            // No processing items are queued, so only the items passed to the checker can clash
            // with one another.
            processingService.Setup(s => s.GetItems<IExportProcessingItem>()).Returns(new IExportProcessingItem[0]);
            var mainWindowService = new Mock<IMainWindowService>();
            mainWindowService.SetupGet(m => m.Title).Returns("OpticsPro");

            // The true argument makes GetType throw when the type is missing instead of returning
            // null.
            var checkerType = typeof(Solvanex.Export.Common.ExportItem).Assembly.GetType("Solvanex.Export.Common.ProcessingChecker.ProcessingChecker", true);
            // The catalog holds only the checker type, so every one of its imports must come from
            // the three values composed below.
            var container = new CompositionContainer(new TypeCatalog(checkerType));
            container.ComposeExportedValue(notificationService);
            container.ComposeExportedValue(processingService.Object);
            container.ComposeExportedValue(mainWindowService.Object);
            return container.GetExportedValue<IProcessingChecker>();
        }

        private IExportItem Item(string relativePath)
        {
            string path = Path.Combine(this.folder, relativePath);
            // Only the name, the name without extension and the source path are set up; any other
            // member of the mock returns its default value.
            var item = new Mock<IExportItem>();
            item.SetupGet(i => i.Name).Returns(Path.GetFileName(path));
            item.SetupGet(i => i.NameWithoutExtension).Returns(Path.GetFileNameWithoutExtension(path));
            item.SetupGet(i => i.SourcePath).Returns(path);
            return item.Object;
        }
    }
}
