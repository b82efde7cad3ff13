/*
 * Checks the Open With export in two tests. Each test gets its own folder under the system temp
 * path, created in the constructor and removed with its contents in Dispose; xUnit builds a new
 * instance per test, so tests don't share a folder. The first test drives the whole path: the
 * session factory, the task factory and the task, with a process runner that records each
 * ProcessStartInfo instead of launching a program. The second drives OutputFileTaskDecorator
 * directly over a mocked processing task and checks the renamed file on disk together with the
 * arguments gathered by OpenWithArgumentsProvider.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
using LandeZa.OpticsPro.Export.OpenWith.Plugin;
using LandeZa.OpticsPro.Export.OpenWith.Session;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.OutputSettings;
using Moq;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Export.Interfaces.ProcessingChecker;
using Solvanex.Export.Interfaces.Tasks;
using Xunit;

namespace LandeZa.OpticsPro.Export.OpenWith.Tests
{
    /// <summary>
    /// G10: the Open With export launches the chosen application with the exported files.
    /// </summary>
    public class OpenWithTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each instance gets a distinct
        /// folder name.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "openwith-tests-" + Guid.NewGuid().ToString("N"));

        public OpenWithTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            // Passing true deletes the files the rename test wrote, which a plain delete of a
            // non-empty folder would refuse.
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void Originals_are_sent_to_the_application_as_quoted_paths()
        {
            // The first path holds a space, which is what the quoting check relies on.
            var session = (IOpenWithSession)new OpenWithExportSessionFactory().Create(new[] { Item("/photos/IMG 1.jpg"), Item("/photos/IMG_2.cr2") });
            session.Application = new Application("/opt/Viewer/viewer");
            session.ExportOriginalImages = true;
            var runner = new RecordingProcessRunner();
            // DefaultValue.Mock makes unset members that return interfaces yield mocks instead of
            // null, so status calls made by the task don't meet null.
            var status = new Mock<IExportStatusService> { DefaultValue = DefaultValue.Mock };
            var factory = new OpenWithExportTaskFactory(status.Object, Mock.Of<IProcessingService>(), Mock.Of<IProcessingChecker>(), Mock.Of<INoiseCorrectionHelper>(), runner, Mock.Of<IDescription>());

            IExportTask task = factory.Create(session);
            task.Execute();

            // Waits at most 5000 ms; false means the task didn't finish in time.
            Assert.True(task.WaitForCompletion(5000));
            // Assert.Single fails unless exactly one process was started, so both files must go to
            // one launch.
            ProcessStartInfo start = Assert.Single(runner.Started);
            // The application's path is kept lower-cased.
            Assert.Equal("/opt/viewer/viewer", start.FileName);
            // Each path is wrapped in double quotes and joined by one space, which keeps "IMG
            // 1.jpg" as a single argument.
            Assert.Equal("\"/photos/IMG 1.jpg\" \"/photos/IMG_2.cr2\"", start.Arguments);
        }

        [Fact]
        public void A_rendered_file_loses_its_temporary_extension_and_a_taken_name_is_numbered()
        {
            // The rendered output carries the extra "tmp" suffix that the decorator must strip.
            string rendered = Path.Combine(this.folder, "IMG_1_LandeZa.jpgtmp");
            string taken = Path.Combine(this.folder, "IMG_1_LandeZa.jpg");
            File.WriteAllText(rendered, "new");
            File.WriteAllText(taken, "old");
            // UseUniqueNaming makes the decorator pick a free name instead of overwriting the
            // taken file.
            var output = new FileOutputSettings { UseUniqueNaming = true, FullOutputPath = rendered };
            var processing = new Mock<IProcessingTask>();
            // A real Progression is returned, since an unset Moq property of a class type would
            // give null.
            processing.Setup(t => t.Progression).Returns(new LandeZa.OpticsPro.DopCommon.Progression.Progression());
            processing.Setup(t => t.WaitForCompletion(It.IsAny<int>())).Returns(true);
            // Maps the output settings to the rendered path; this is the file the decorator
            // renames.
            processing.Setup(t => t.SavedImages).Returns(new Dictionary<IFileOutputSettings, string> { { output, rendered } });
            processing.Setup(t => t.ExportItem).Returns(Item("/photos/IMG_1.jpg"));
            var arguments = new OpenWithArgumentsProvider();

            var task = new OutputFileTaskDecorator(new[] { processing.Object }, arguments);
            task.Execute();

            // With IMG_1_LandeZa.jpg taken, "-1" goes before the extension, giving
            // IMG_1_LandeZa-1.jpg.
            string renamed = Path.Combine(this.folder, "IMG_1_LandeZa-1.jpg");
            Assert.Equal("new", File.ReadAllText(renamed));
            Assert.Equal("old", File.ReadAllText(taken));
            Assert.False(File.Exists(rendered));
            // The arguments hold the final renamed path in quotes, not the temporary one.
            Assert.Equal(new[] { "\"" + renamed + "\"" }, arguments.GetArguments());
        }

        /// <summary>
        /// Only SourcePath is set up; every other member returns Moq's default.
        /// </summary>
        private static IOpenWithItem Item(string sourcePath)
        {
            var item = new Mock<IOpenWithItem>();
            item.Setup(x => x.SourcePath).Returns(sourcePath);
            return item.Object;
        }

        private class RecordingProcessRunner : IProcessRunner
        {
            public List<ProcessStartInfo> Started { get; } = new List<ProcessStartInfo>();

            /// <summary>
            /// Records the start info and launches nothing, so the tests need no real application.
            /// </summary>
            public void Execute(ProcessStartInfo startInfo) => this.Started.Add(startInfo);
        }
    }
}
