/*
 * Checks how the export status service turns export progress into one status per photo. The first
 * test runs the real export service, queue and status service with a photo-upload plugin whose
 * upload client is mocked and blocks until released. It follows the controller taken for the photo
 * before the export, from Waiting through InProgress to Done. The second test drives a controller
 * directly with Progression objects to show how it merges several exports of one item. The third
 * shows that asking for the controller of an export item the service never saw throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.DopCommon.Progression;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Progression;
using Moq;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Common.Tasks;
using Solvanex.Export.Common.Upload;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Export.Interfaces.Queue;
using Solvanex.Export.Interfaces.Session;
using Xunit;

namespace Solvanex.Export.Tests
{
    public class ExportStatusServiceTests
    {
        [Fact]
        public void AnUploadJobDrivesTheItemsControllerFromWaitingToDone()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(ExportService), typeof(ExportQueue), typeof(ExportStatusService)));
            // DefaultValue.Mock makes Moq return mocks instead of null for members that are not
            // set up, so the code under test can walk into the settings service without each step
            // being arranged.
            container.ComposeExportedValue(new Mock<ICorrectionSettingsService> { DefaultValue = DefaultValue.Mock }.Object);
            container.ComposeExportedValue(new Mock<IProgressionWindowService>().Object);
            container.ComposeExportedValue(new Mock<IProcessingServiceStatistics>().Object);
            container.ComposeExportedValue("FilmStripExportButton", new Mock<IElementScreenLocationProvider>().Object);
            container.ComposeExportedValue(new Mock<IWindowAnimationController>().Object);
            var exportService = container.GetExportedValue<IExportService>();
            var statusService = container.GetExportedValue<IExportStatusService>();
            var statistics = container.GetExportedValue<IExportQueueStatistics>();

            var source = new Mock<IDopFileSource> { DefaultValue = DefaultValue.Mock };
            source.SetupGet(s => s.FullPath).Returns("photo.jpg");
            // As adds IDopMetadataHolder to the same mock object, so a cast of the source to that
            // interface finds its metadata.
            source.As<IDopMetadataHolder>().SetupGet(s => s.Metadata).Returns(new Mock<IDOPMetadata>().Object);
            var dopItem = new Mock<IDopItem> { DefaultValue = DefaultValue.Mock };
            dopItem.SetupGet(i => i.Source).Returns(source.Object);

            // The film strip takes the item's controller before any export and follows its changes.
            var controller = statusService.GetController(dopItem.Object);
            var changes = new List<ExportStatus>();
            controller.ExportStatusChanged += (sender, status) => changes.Add(status);

            var uploadStarted = new ManualResetEventSlim();
            var uploadMayEnd = new ManualResetEventSlim();
            var result = new Mock<IPhotoUploadResult>();
            // Wait blocks until the test sets uploadMayEnd, which keeps the item InProgress while
            // the test checks it; the 10 s timeout keeps a failed test from hanging.
            result.Setup(r => r.Wait()).Callback(() => uploadMayEnd.Wait(10000));
            var client = new Mock<IPhotoUploadClient>();
            client.Setup(c => c.UploadPhotoAsync(It.IsAny<IPhotoUploadParameters>())).Returns(result.Object).Callback(() => uploadStarted.Set());
            var clientFactory = new Mock<IPhotoUploadClientFactory<IPhotoUploadClient>>();
            clientFactory.Setup(f => f.Create()).Returns(client.Object);
            var infos = new Mock<IPhotoUploadInfosFactory> { DefaultValue = DefaultValue.Mock };

            // Captured inside the session factory, the only place the test sees the export item
            // built from dopItem; Single throws if the export holds anything other than one item.
            IExportItem exportItem = null;
            var sessionFactory = new Mock<IExportSessionFactory>();
            sessionFactory.Setup(f => f.Create(It.IsAny<IExportSession>(), It.IsAny<IEnumerable<IExportItem>>()))
                          .Returns<IExportSession, IEnumerable<IExportItem>>((s, items) =>
                          {
                              exportItem = items.Single();
                              var session = new Mock<IPhotoUploadExportSession>();
                              session.SetupGet(x => x.ExportItems).Returns(items);
                              session.SetupGet(x => x.ExportOriginalImages).Returns(true);
                              return session.Object;
                          });
            var plugin = new Mock<IExportPlugin>();
            plugin.SetupGet(p => p.Description).Returns(new Mock<IDescription>().Object);
            plugin.SetupGet(p => p.ExportItemFactory).Returns(new PhotoUploadExportItemFactory());
            plugin.SetupGet(p => p.ExportSessionFactory).Returns(sessionFactory.Object);
            // The task factory is given the container's status service, the one whose controller
            // the test follows.
            plugin.SetupGet(p => p.ExportTaskFactory).Returns(new PhotoUploadTaskFactory(statusService, new Mock<IProcessingService>().Object, new Mock<INoiseCorrectionHelper>().Object, clientFactory.Object, infos.Object));
            plugin.SetupGet(p => p.ProgressionWindowOptions).Returns(new Mock<IProgressionWindowOptions>().Object);
            plugin.SetupGet(p => p.ProgressionFormatter).Returns(new Mock<IProgressionFormatter>().Object);

            exportService.StartExport(plugin.Object, null, new[] { dopItem.Object });

            Assert.True(uploadStarted.Wait(10000));
            // The export item maps back to the same controller that was taken for its photo before
            // the export started.
            Assert.Same(controller, statusService.GetController(exportItem));
            Assert.Equal(ExportStatus.InProgress, exportItem.ExportStatus);

            uploadMayEnd.Set();
            Assert.True(SpinWait.SpinUntil(() => statistics.DoneExportsCount == 1, 10000));
            Assert.Equal(ExportStatus.Done, exportItem.ExportStatus);
            // Each status appears only once because a change is raised only when the merged status
            // moves.
            Assert.Equal(new[] { ExportStatus.Waiting, ExportStatus.InProgress, ExportStatus.Done }, changes.ToArray());
            container.Dispose();
        }

        [Fact]
        public void TheStatusFollowsTheRunningThenWaitingExportsAndIsDoneWhenAllHaveEnded()
        {
            var controller = new ExportStatusService().GetController(new Mock<IDopItem>().Object);
            var changes = new List<ExportStatus>();
            controller.ExportStatusChanged += (sender, status) => changes.Add(status);
            // Both progressions start Waiting. Registering them raises a single Waiting, because
            // the second registration leaves the status unchanged, as the first entry of the
            // expected list shows.
            var first = new Progression { Status = ProgressionStatus.Waiting };
            var second = new Progression { Status = ProgressionStatus.Waiting };
            controller.RegisterExportProgression(first);
            controller.RegisterExportProgression(second);

            first.Status = ProgressionStatus.Running;
            Assert.Equal(ExportStatus.InProgress, controller.ExportStatus);
            // Setting Error alone, with Status still Running, counts the first export as ended.
            // That leaves only the waiting second export, so the status falls back to Waiting.
            first.Error = new InvalidOperationException("failed");
            Assert.Equal(ExportStatus.Waiting, controller.ExportStatus);
            // Cancelled ends the last open export, and with none open the status is Done whether
            // the exports failed or not.
            second.Status = ProgressionStatus.Cancelled;
            Assert.Equal(ExportStatus.Done, controller.ExportStatus);

            // A later export of the item waits again, whatever the ended ones said.
            controller.RegisterExportProgression(new Progression { Status = ProgressionStatus.Waiting });
            Assert.Equal(ExportStatus.Waiting, controller.ExportStatus);
            Assert.Equal(new[] { ExportStatus.Waiting, ExportStatus.InProgress, ExportStatus.Waiting, ExportStatus.Done, ExportStatus.Waiting }, changes.ToArray());
        }

        [Fact]
        public void AnExportItemNeverRegisteredHasNoController()
        {
            // Unlike the IDopItem above, which gets a controller on its first request, an
            // IExportItem must already be known to the service.
            Assert.Throws<InvalidOperationException>(() => new ExportStatusService().GetController(new Mock<IExportItem>().Object));
        }
    }
}
