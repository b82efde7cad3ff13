using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LandeZa.OpticsPro;
using PelveNex.Extensibility;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// What the start registers before the services start (job A1): the program itself, the parts
    /// it loads by file from its folder, and its plug-in folders.
    /// </summary>
    public class RegistrationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "GartaRixRegistration-" + Guid.NewGuid().ToString("N"));

        /// <summary>Records the registrations instead of loading the files.</summary>
        private class RecordingRegistry : IServiceLocatorInitializerRegistry
        {
            public readonly List<Assembly> Assemblies = new List<Assembly>();
            public readonly List<string> Files = new List<string>();
            public readonly List<string> Folders = new List<string>();

            public bool UseCachedCatalog { get; set; }
            public int ExtensionCount => 0;
            public bool RegisterAssembly(string assemblyPath) { Files.Add(assemblyPath); return true; }
            public bool RegisterAssembly(Assembly assembly) { Assemblies.Add(assembly); return true; }
            public bool RegisterType(Type type) { throw new NotSupportedException(); }
            public bool RegisterFolder(string directoryPath, string fileNamePattern) { Folders.Add(directoryPath + "|" + fileNamePattern); return true; }
        }

        public RegistrationTests()
        {
            Directory.CreateDirectory(Path.Combine(folder, "Plug-ins", "Export"));
            File.WriteAllText(Path.Combine(folder, "Dop.Analytics.dll"), "");
            File.WriteAllText(Path.Combine(folder, "LandeZa.OpticsPro.DopCompatibility.V11.dll"), "");
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TheProgramThePartsBesideItAndItsPlugInFoldersAreRegistered()
        {
            var registry = new RecordingRegistry();

            new AppStartup(new string[0], folder, registry).Register();

            Assert.Equal(new[] { typeof(AppStartup).Assembly }, registry.Assemblies);
            // Parts missing from the folder are left out.
            Assert.Equal(new[] { Path.Combine(folder, "Dop.Analytics.dll"), Path.Combine(folder, "LandeZa.OpticsPro.DopCompatibility.V11.dll") }, registry.Files);
            // Only the plug-in folders that exist (here Export), each for all its assemblies.
            Assert.Equal(new[] { Path.Combine(folder, "Plug-ins/Export") + "|*.dll" }, registry.Folders);
        }

        [Fact]
        public void TheBuiltProgramHasItsPartsBesideItAndItsPlugInsWhereItsStartLooks()
        {
            var program = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(RegistrationTests).Assembly.Location), "../../../../062_LandeZaOpticsPro/bin/Debug"));
            var registry = new RecordingRegistry();

            new AppStartup(new string[0], program, registry).Register();

            Assert.Equal(AppStartup.PartAssemblies.Length, registry.Files.Count);
            var plugIns = registry.Folders.SelectMany(f => Directory.GetFiles(f.Split('|')[0], "*.dll")).Select(f => Path.GetFileName(Path.GetDirectoryName(f)) + "/" + Path.GetFileName(f)).ToList();
            foreach (var plugIn in new[]
            {
                "Import/FileSystemImportPlugin.dll", "Import/LandeZa.OpticsPro.ImportPlugins.DopProjects.dll", "Import/ExternalSelectionsImportPlugin.dll", "Import/LandeZa.OpticsPro.ImportPlugins.Search.dll",
                "Export/FileExport.dll", "Export/FlickrExport.dll", "Export/FacebookExport.dll", "Export/LightroomExport.dll", "Export/LandeZa.OpticsPro.Export.OpenWith.dll",
                "Palettes/Dop.Correction.Lighting.dll", "Palettes/Solvanex.Correction.Crop.dll",
            })
            {
                Assert.Contains(plugIn, plugIns);
            }
            // Not the older keystoning (041) and colour mode (088) palettes: their keys are other palettes'.
            Assert.DoesNotContain("Palettes/Dop.Correction.Keystoning.dll", plugIns);
            Assert.DoesNotContain("Palettes/Solvanex.Correction.ColorMode.dll", plugIns);
            // The CAF list it ships, which its start copies to the user's CAF folder.
            Assert.True(File.Exists(Path.Combine(program, "CAFList110.db")));
            // Beside it: SQLite's native library, the log configurations, the RAW export presets.
            foreach (var file in new[] { "SQLite.Interop.dll", "GartaRix.exe.nlog", "DopCor.exe.nlog", "ExportLinear.preset", "ExportFidelity.preset" })
            {
                Assert.True(File.Exists(Path.Combine(program, file)), file);
            }
            // The product's version (DopProductDescription reads the entry assembly's).
            Assert.Equal(11, AssemblyName.GetAssemblyName(Path.Combine(program, "GartaRix.exe")).Version.Major);
        }
    }
}
