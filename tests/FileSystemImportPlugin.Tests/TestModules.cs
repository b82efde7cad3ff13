using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Tests
{
    /// <summary>
    /// The program's volume service (062 in the program): no removable drive is plugged in.
    /// </summary>
    public class TestVolumeService : IDopVolumeService
    {
        private readonly ConcurrentDictionary<string, IList<string>> volumeCache = new ConcurrentDictionary<string, IList<string>>();
        public ConcurrentDictionary<string, IList<string>> VolumeCacheForOldIds { get { return volumeCache; } }
        public Guid? GetVolumeGuid(string volumeName) { return null; }
        public string ReplaceVolumeWithSerial(string path) { return path; }
        public bool ValidateVolume(IDopFileSource fileSource) { return true; }
        public bool ValidateVolume(IDopFolder folder) { return true; }
        public bool IsRemovableDrive(string driveName) { return false; }
        public bool IsNetworkDrive(string driveName) { return false; }
        public void Suspend() { }
        public bool TryGetVolumeLetter(string guid, out string driveLetter) { driveLetter = null; return false; }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    /// <summary>
    /// Starts the service locator once, as the program does, with the services the catalogue's
    /// folders ask for.
    /// </summary>
    public static class Program
    {
        private static readonly Lazy<IServiceLocator> locator = new Lazy<IServiceLocator>(() =>
        {
            if (!ServiceLocatorInitializer.Registry.RegisterType(typeof(TestVolumeService)))
            {
                throw new InvalidOperationException("Can't register " + typeof(TestVolumeService));
            }

            ServiceLocatorInitializer.Initialize();
            return Services.Helper.ServiceLocator();
        });

        public static IServiceLocator Locator { get { return locator.Value; } }
    }
}
