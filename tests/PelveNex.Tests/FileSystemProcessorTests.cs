/*
 * Checks FileSystemProcessor running groups of file and folder operations on a background run and
 * reporting completion through events. Groups run in order, and a conflict at one operation stops
 * the rest of its group while the other groups still run. Folder creation numbers a taken name,
 * and renaming onto an existing folder fails. A processor starts only once: InitAsync gives the
 * run's data object, which is started with StartAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PelveNex.IO;
using PelveNex.IO.Exceptions;
using Xunit;

namespace PelveNex.Tests
{
    public class FileSystemProcessorTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder with "in" and "out" below it, deleted recursively
        /// on dispose.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public FileSystemProcessorTests()
        {
            Directory.CreateDirectory(Path.Combine(folder, "in"));
            Directory.CreateDirectory(Path.Combine(folder, "out"));
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Hands a fixed list of operations to a group.
        /// </summary>
        private class Provider : IOperationProvider
        {
            private readonly Operation[] operations;
            public Provider(params Operation[] operations) { this.operations = operations; }
            public IEnumerable<Operation> GetOperations() { return operations; }
        }

        private string In(string name) { return Path.Combine(folder, "in", name); }
        private string Out(string name) { return Path.Combine(folder, "out", name); }

        /// <summary>
        /// Starts one processor and waits up to ten seconds for ProcessCompleted, returning the
        /// run's data for the asserts.
        /// </summary>
        private static FileSystemProcessorAsyncData Run(FileSystemProcessor processor)
        {
            var data = processor.InitAsync();
            var done = new ManualResetEventSlim();
            processor.ProcessCompleted += d => done.Set();
            data.StartAsync();
            Assert.True(done.Wait(10000));
            return data;
        }

        [Fact]
        public void CopyAndMoveGroups_RunAndATakenDestinationStopsItsWholeGroup()
        {
            File.WriteAllText(In("a.jpg"), "aaaa");
            File.WriteAllText(In("a.xmp"), "x");
            File.WriteAllText(In("b.jpg"), "bb");
            File.WriteAllText(In("b.xmp"), "y");
            // A file already at the move's first destination makes that operation fail.
            File.WriteAllText(Out("b.jpg"), "taken");
            var copy = new OperationGroupCopy(new Provider(new Operation(In("a.jpg"), Out("a.jpg")), new Operation(In("a.xmp"), Out("a.xmp"))));
            var move = new OperationGroupMove(new Provider(new Operation(In("b.jpg"), Out("b.jpg")), new Operation(In("b.xmp"), Out("b.xmp"))));
            var groupsDone = new List<OperationGroupBase>();
            var processor = new FileSystemProcessor(new OperationGroupBase[] { copy, move });

            var data = processor.InitAsync();
            // OperationDone reports each group when it finishes, which checks the order copy then
            // move.
            data.OperationDone += groupsDone.Add;
            var done = new ManualResetEventSlim();
            data.ProcessCompleted += d => done.Set();
            data.StartAsync();
            Assert.True(done.Wait(10000));

            // The processor was already started, so a second InitAsync gives null.
            Assert.Null(processor.InitAsync());
            Assert.Equal(new OperationGroupBase[] { copy, move }, groupsDone);
            Assert.True(copy.Success);
            Assert.Equal("aaaa", File.ReadAllText(Out("a.jpg")));
            // Copy leaves the source in place.
            Assert.True(File.Exists(In("a.jpg")));
            Assert.False(move.Success);
            Assert.IsType<FileAlreadyExistException>(move.Operations.ElementAt(0).Error);
            // After the first move fails, the second is not tried and gets NotExecutedException;
            // b.xmp stays in "in".
            Assert.IsType<NotExecutedException>(move.Operations.ElementAt(1).Error);
            Assert.True(File.Exists(In("b.xmp")));
            Assert.False(File.Exists(Out("b.xmp")));
            Assert.True(data.Completed);
            Assert.True(data.HasError);
            // The total is 4 + 1 + 2 + 1 = 8 bytes, the four source files, counted even for the
            // group that failed.
            Assert.Equal(8L, data.TotalOperationsSize);
            // Progress reaches 100 even though a group failed.
            Assert.Equal(100u, data.ProgressionPercent);

            // A case-only rename is not a taken destination.
            var rename = new OperationGroupMove(new Provider(new Operation(In("b.jpg"), In("B.jpg"))));
            Assert.False(Run(new FileSystemProcessor(rename)).HasError);
            // The names are read from the directory listing, so the asserts see the letter case
            // the file has on disk.
            var names = Directory.GetFiles(Path.Combine(folder, "in")).Select(Path.GetFileName).ToList();
            Assert.Contains("B.jpg", names);
            Assert.DoesNotContain("b.jpg", names);
        }

        [Fact]
        public void Folders_AreNumberedWhenTakenAndNotRenamedOntoAnother()
        {
            // "out" already exists, so the new folder is created as "out (1)".
            var created = new OperationGroupCreateFolder(folder, "out");
            Assert.False(Run(new FileSystemProcessor(created)).HasError);
            Assert.True(Directory.Exists(Path.Combine(folder, "out (1)")));

            // Renaming onto the existing "in" folder fails with DirectoryAlreadyExistsException;
            // both paths end with a separator.
            var rename = new OperationGroupRenameFolder(Path.Combine(folder, "out (1)") + Path.DirectorySeparatorChar, Path.Combine(folder, "in") + Path.DirectorySeparatorChar);
            var data = Run(new FileSystemProcessor(rename));
            Assert.True(data.HasError);
            Assert.IsType<DirectoryAlreadyExistsException>(rename.Operations.Single().Error);

            // The same folder, given without trailing separators, renames to an unused name.
            var renamed = new OperationGroupRenameFolder(Path.Combine(folder, "out (1)"), Path.Combine(folder, "new"));
            Assert.False(Run(new FileSystemProcessor(renamed)).HasError);
            Assert.True(Directory.Exists(Path.Combine(folder, "new")));
        }
    }
}
