/*
 * Checks the volume service and the source-checking service. Two tests take the services from the
 * program's locator and use this machine's real drives. The other two build a DopVolumeHandler on
 * a function that returns the `mounted` list. Because the handler reads that list through the
 * function, a test can change the list and call Suspend to make the service see the change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Interfaces;
using Xunit;

namespace LandeZa.OpticsPro.DataModels.Tests
{
    /// <summary>
    /// The volumes the catalogue's folders live on (005's volume service) and the checks that an
    /// item's source file is still there (005's source checking service).
    /// </summary>
    public class VolumeTests : IDisposable
    {
        /// <summary>
        /// A new GUID on each run, so the card's id in the first test matches no drive on the
        /// machine running it.
        /// </summary>
        private static readonly Guid SystemDisk = Guid.NewGuid();
        private static readonly Guid Card = Guid.NewGuid();

        /// <summary>
        /// An instance field, and xUnit creates one instance per test, so removing "E:" in one test
        /// leaves the list whole for the others. "Z:" is given neither a Guid nor a Serial.
        /// </summary>
        private readonly List<DopVolumeHandler.MountedVolume> mounted = new List<DopVolumeHandler.MountedVolume>
        {
            new DopVolumeHandler.MountedVolume { Name = "C:", Type = DriveType.Fixed, Guid = SystemDisk },
            new DopVolumeHandler.MountedVolume { Name = "E:", Type = DriveType.Removable, Guid = Card, Serial = "1A2B-3C4D" },
            new DopVolumeHandler.MountedVolume { Name = "Z:", Type = DriveType.Network },
        };

        /// <summary>
        /// GetTempFileName creates an empty file. File.Delete does not throw for a missing file, so
        /// Dispose still works after the last test has deleted it.
        /// </summary>
        private readonly string file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(file);
        }

        /// <summary>A source whose availability is its file's presence (detached: no items).</summary>
        private class FileSource : EFDOPSource
        {
            public string Path;
            /// <summary>
            /// Availability is exactly whether the file at Path exists at the moment of the check.
            /// </summary>
            protected override bool DoCheckAvailability() { return File.Exists(Path); }
            /// <summary>
            /// Left empty so the source is never hooked to any items.
            /// </summary>
            protected override void RegisterItemsAssociationChanged() { }
        }

        [Fact]
        public void ARemovableVolumeIsAvailableOnlyWhileMountedAndAFixedOneAlways()
        {
            // The program's volume service, on this machine's drives (no "E:" card here).
            Assert.IsType<DopVolumeHandler>(Program.Locator.GetService<IDopVolumeService>());

            IDopVolume card = new EFDOPVolume { Type = VolumeType.Removable.ToString(), UniqueId = Card.ToString() };
            IDopVolume disk = new EFDOPVolume { Type = VolumeType.Local.ToString(), UniqueId = SystemDisk.ToString() };
            // The test expects a removable volume to be available only when its GUID is mounted,
            // and this card's GUID is not.
            Assert.False(card.IsAvailable(null));
            // The disk's GUID is just as unknown to the machine, yet the test expects true: for a
            // Local volume the type alone decides.
            Assert.True(disk.IsAvailable(null));
        }

        [Fact]
        public void PathsAreRewrittenOnTheVolumeGuidAndIdsGiveTheCurrentLetter()
        {
            // The handler reads `mounted` instead of the machine's drives.
            var service = new DopVolumeHandler(() => mounted);

            // The letter matches regardless of case, and it is replaced by the GUID while the rest
            // of the path is kept: "c:\Photos\a.nef" becomes "<SystemDisk>\Photos\a.nef".
            Assert.Equal(SystemDisk + @"\Photos\a.nef", service.ReplaceVolumeWithSerial(@"c:\Photos\a.nef"));
            Assert.Equal(SystemDisk.ToString(), service.ReplaceVolumeWithSerial("C:"));
            // No GUID for shares and network drives: their path is their id.
            Assert.Equal(@"\\server\share\a.nef", service.ReplaceVolumeWithSerial(@"\\server\share\a.nef"));
            // "Z:" is mounted but has no GUID, so the path comes back unchanged.
            Assert.Equal(@"Z:\a.nef", service.ReplaceVolumeWithSerial(@"Z:\a.nef"));

            string letter;
            // The braced, upper-case "B" form of the GUID still finds the card.
            Assert.True(service.TryGetVolumeLetter(Card.ToString("B").ToUpperInvariant(), out letter));
            Assert.Equal("E:", letter);
            // An older catalogue's serial id finds the card too.
            Assert.True(service.TryGetVolumeLetter("1a2b-3c4d", out letter));
            Assert.Equal("E:", letter);
            // Looking up the serial fills the old-id cache under the upper-case key, even though
            // the query was in lower case.
            Assert.Equal(new[] { "E:" }, service.VolumeCacheForOldIds["1A2B-3C4D"]);
            Assert.False(service.TryGetVolumeLetter(Guid.NewGuid().ToString(), out letter));
        }

        [Fact]
        public void DriveTypesFollowTheMountedVolumesReadAgainAfterSuspend()
        {
            var service = new DopVolumeHandler(() => mounted);

            Assert.True(service.IsRemovableDrive(@"E:\DCIM"));
            Assert.False(service.IsRemovableDrive(@"C:\"));
            Assert.True(service.IsNetworkDrive(@"Z:\Photos"));
            Assert.True(service.IsNetworkDrive(@"\\server\share"));
            Assert.False(service.IsNetworkDrive(@"E:\DCIM"));

            // The card is unplugged: the service sees it once it reads the volumes again.
            mounted.RemoveAll(v => v.Name == "E:");
            // Suspend makes the service read the mounted list again, and the checks below expect
            // the card's letter, its drive type and its cached serial entry to be gone.
            service.Suspend();
            string letter;
            Assert.False(service.TryGetVolumeLetter(Card.ToString(), out letter));
            Assert.False(service.IsRemovableDrive(@"E:\DCIM"));
            Assert.False(service.VolumeCacheForOldIds.ContainsKey("1A2B-3C4D"));
        }

        [Fact]
        public void ARequestedCheckReportsASourceWhoseFileIsGone()
        {
            var checking = Program.Locator.GetService<IItemSourceCheckingService>();
            Assert.IsType<ItemSourceCheckingService>(checking);

            var source = new FileSource { Path = file };
            var changed = new ManualResetEventSlim();
            // The handler is attached before the file is deleted, so no change can be missed.
            source.AvailabilityChanged += changed.Set;
            File.Delete(file);

            checking.RequestSourceAvailabilityCheck(source);

            // The test waits for the event instead of checking at once, because the requested
            // check may finish on another thread; after ten seconds Wait returns false.
            Assert.True(changed.Wait(TimeSpan.FromSeconds(10)));
            Assert.False(source.IsAvailable);
        }
    }
}
