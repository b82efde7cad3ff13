/*
 * Runs the real export service and queue under MEF, with every other collaborator mocked. It
 * checks that the first job's throw ends it in Error without stopping the others, that a job
 * cancelled while waiting never runs its task, and that the third job still finishes. A mocked
 * plugin's task factory hands out three prepared tasks in order. The first blocks inside a mocked
 * process runner on an event the test controls, so the other two are still waiting when one of
 * them is cancelled. The end state is read from the queue statistics and from which folders
 * remain.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Progression;
using Moq;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Export;
using Solvanex.Export.Common.Tasks;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Export.Interfaces.Queue;
using Solvanex.Export.Interfaces.Session;
using Solvanex.Export.Interfaces.Tasks;
using Xunit;

namespace Solvanex.Export.Tests
{
    public class ExportQueueTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path; xUnit builds a new instance
        /// per test and calls Dispose, which deletes the folder with everything the test made.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ExportQueueTests-" + Guid.NewGuid().ToString("N"));

        public ExportQueueTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void TheQueueRunsJobsInTurnSkipsACancelledOneAndReportsAFailingOne()
        {
            string keptFolder = Directory.CreateDirectory(Path.Combine(this.folder, "kept")).FullName;
            string deletedFolder = Directory.CreateDirectory(Path.Combine(this.folder, "deleted")).FullName;
            // launchStarted tells the test that the first job is inside its task; launchMayEnd
            // holds it there until the second job has been cancelled.
            var launchStarted = new ManualResetEventSlim();
            var launchMayEnd = new ManualResetEventSlim();
            var runner = new Mock<IProcessRunner>();
            runner.Setup(r => r.Execute(It.IsAny<ProcessStartInfo>())).Callback(() =>
            {
                launchStarted.Set();
                // The 10 s timeout keeps a failed test from blocking the worker for good; the
                // throw below still happens after it.
                launchMayEnd.Wait(10000);
                // This exception is what gives the first job ProgressionStatus.Error and accounts
                // for the one processing error in the statistics.
                throw new InvalidOperationException("The application could not start.");
            });
            // Dequeued in this order, one task per Create call. The assertions expect the second
            // task, on keptFolder, to belong to the cancelled job, so that folder must survive
            // while deletedFolder goes.
            var tasks = new Queue<IExportTask>(new IExportTask[]
            {
                new LaunchApplicationTask(runner.Object, "viewer"),
                new DeleteDirectoryTask(keptFolder),
                new DeleteDirectoryTask(deletedFolder),
            });

            var container = CreateContainer(tasks);
            var exportService = container.GetExportedValue<IExportService>();
            var queue = container.GetExportedValue<IExportQueue>();
            var statistics = container.GetExportedValue<IExportQueueStatistics>();
            var plugin = CreatePlugin(tasks);
            var items = new[] { new Mock<IDopItem>().Object };

            // Three exports started as the film strip's quick export does (no dialog).
            exportService.StartExport(plugin, null, items);
            Assert.True(launchStarted.Wait(10000));
            exportService.StartExport(plugin, null, items);
            exportService.StartExport(plugin, null, items);
            // Snapshot in start order, taken while the first job is still blocked, so the indexes
            // used below stay fixed.
            var jobs = queue.ExportJobs.ToArray();

            // Cancelled while waiting, as the queue popup's cancel button does.
            jobs[1].Cancel();
            launchMayEnd.Set();

            // DoneExportsCount also counts the failed and the cancelled job, so it reaches 3;
            // SpinUntil polls for up to 10 s.
            Assert.True(SpinWait.SpinUntil(() => statistics.DoneExportsCount == 3, 10000));
            Assert.Equal(new[] { ProgressionStatus.Error, ProgressionStatus.Cancelled, ProgressionStatus.Finished }, jobs.Select(j => j.Progression.Status).ToArray());
            Assert.True(Directory.Exists(keptFolder));
            Assert.False(Directory.Exists(deletedFolder));
            Assert.Equal(3u, statistics.TotalExportsCount);
            Assert.Equal(1u, statistics.ProcessingErrorsCount);

            // Clear drops the finished, failed and cancelled jobs.
            queue.Clear();
            Assert.Empty(queue.ExportJobs);
        }

        private static CompositionContainer CreateContainer(Queue<IExportTask> tasks)
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(ExportService), typeof(ExportQueue)));
            var statusService = new Mock<IExportStatusService>();
            statusService.Setup(s => s.GetController(It.IsAny<IDopItem>())).Returns(new Mock<IExportStatusController>().Object);
            container.ComposeExportedValue(statusService.Object);
            container.ComposeExportedValue(new Mock<ICorrectionSettingsService>().Object);
            container.ComposeExportedValue(new Mock<IProgressionWindowService>().Object);
            container.ComposeExportedValue(new Mock<IProcessingServiceStatistics>().Object);
            // Exported under the contract name FilmStripExportButton, so only an import that asks
            // for that name receives it.
            container.ComposeExportedValue("FilmStripExportButton", new Mock<IElementScreenLocationProvider>().Object);
            container.ComposeExportedValue(new Mock<IWindowAnimationController>().Object);
            return container;
        }

        private static IExportPlugin CreatePlugin(Queue<IExportTask> tasks)
        {
            var itemFactory = new Mock<IExportItemFactory>();
            itemFactory.Setup(f => f.Create(It.IsAny<IDopItem>(), It.IsAny<IExportStatusController>(), It.IsAny<ICorrectionSettingsService>(), It.IsAny<IProcessingServiceStatistics>()))
                       .Returns(new Mock<IExportItem>().Object);
            var sessionFactory = new Mock<IExportSessionFactory>();
            sessionFactory.Setup(f => f.Create(It.IsAny<IExportSession>(), It.IsAny<System.Collections.Generic.IEnumerable<IExportItem>>()))
                          .Returns(new Mock<IExportSession>().Object);
            var taskFactory = new Mock<IExportTaskFactory>();
            // Returns gets the Dequeue method group as a factory, so each Create call takes the
            // next task; a fourth call would find the queue empty and throw
            // InvalidOperationException.
            taskFactory.Setup(f => f.Create(It.IsAny<IExportSession>())).Returns(tasks.Dequeue);

            var plugin = new Mock<IExportPlugin>();
            plugin.SetupGet(p => p.Description).Returns(new Mock<IDescription>().Object);
            plugin.SetupGet(p => p.ExportItemFactory).Returns(itemFactory.Object);
            plugin.SetupGet(p => p.ExportSessionFactory).Returns(sessionFactory.Object);
            plugin.SetupGet(p => p.ExportTaskFactory).Returns(taskFactory.Object);
            plugin.SetupGet(p => p.ProgressionWindowOptions).Returns(new Mock<IProgressionWindowOptions>().Object);
            plugin.SetupGet(p => p.ProgressionFormatter).Returns(new Mock<IProgressionFormatter>().Object);
            return plugin.Object;
        }
    }
}
