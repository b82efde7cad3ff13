/*
 * Collects MEF catalogs from assembly files, loaded assemblies, single types and folders into one
 * FilteredAggregateCatalog. Each Register method builds a catalog and hands it to RegisterCatalog,
 * which adds it under syncLock and logs its parts. Each Register method also turns any exception
 * into a logged error and a false result. UseCachedCatalog, set to true in the constructor,
 * decides whether files go through CachedCatalog or a plain AssemblyCatalog.
 */
namespace PelveNex.Extensibility
{
    using System;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Composition.Primitives;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;

    using PelveNex.Extensibility.Catalog;
    using PelveNex.Logger;
    using PelveNex.Logger.Aspects;
    using PelveNex.Logger.Extension;

    internal class ServiceLocatorInitializerRegistry : IServiceLocatorInitializerRegistry
    {
        private readonly object syncLock = new object();

        private readonly ILogger logger = Log.Helper.Extensibility();

        private readonly FilteredAggregateCatalog aggregateCatalog = new FilteredAggregateCatalog();

        public ServiceLocatorInitializerRegistry()
        {
            this.UseCachedCatalog = true;
        }

        public bool UseCachedCatalog { get; set; }

        /// <summary>
        /// Counts the Parts of every added catalog. The filtering applies only to GetExports, so a
        /// part present in two catalogs is counted twice here.
        /// </summary>
        public int ExtensionCount { get { return this.aggregateCatalog.Parts.Count(); } }

        /// <summary>
        /// Exposes the lock so internal readers of Catalog can coordinate with RegisterCatalog.
        /// </summary>
        internal object SyncLock { get { return this.syncLock; } }

        internal ComposablePartCatalog Catalog { get { return this.aggregateCatalog; } }

        [LogTiming]
        public bool RegisterAssembly(string assemblyPath)
        {
            try
            {
                // The cached path reads the ExportedModulesCacheAttribute list when one is
                // present. The plain path scans all types and skips the DelayedExportCatalog
                // wrapping.
                if (this.UseCachedCatalog)
                {
                    this.RegisterCatalog(new CachedCatalog(assemblyPath));
                }
                else
                {
                    this.RegisterCatalog(new AssemblyCatalog(assemblyPath));
                }
            }
            catch (Exception e)
            {
                // Only the file name is logged, and a null or empty path logs an empty name.
                this.logger.Error(
                    "Unable to register assembly '{0}' : {1} ({2})",
                    (!string.IsNullOrEmpty(assemblyPath) ? Path.GetFileName(assemblyPath) : string.Empty),
                    e.Message,
                    e.InnerException != null ? e.InnerException.Message : string.Empty);

                return false;
            }

            return true;
        }

        [LogTiming]
        public bool RegisterAssembly(Assembly assembly)
        {
            try
            {
                // Always scans the loaded assembly, ignoring UseCachedCatalog and any cache
                // attribute. It then wraps the result with the assembly's loadable types, just as
                // CachedCatalog does.
                var catalog = new DelayedExportCatalog(new AssemblyCatalog(assembly), DelayedExportCatalog.GetLoadableTypes(assembly));

                this.RegisterCatalog(catalog);
            }
            catch (Exception e)
            {
                this.logger.Error(
                    "Unable to register assembly '{0}' : {1} ({2})",
                    (assembly != null) ? assembly.GetName().Name : string.Empty,
                    e.Message,
                    e.InnerException != null ? e.InnerException.Message : string.Empty);

                return false;
            }

            return true;
        }

        [LogTiming]
        public bool RegisterType(Type type)
        {
            try
            {
                // The single type serves as both the catalog content and the delayed-export type
                // list.
                var catalog = new DelayedExportCatalog(new TypeCatalog(type), new[] { type });

                this.RegisterCatalog(catalog);
            }
            catch (Exception e)
            {
                this.logger.Error("Unable to register type {0} : {1} ({2})", (type != null) ? type.ToString() : string.Empty, e.Message, e.InnerException != null ? e.InnerException.Message : string.Empty);

                return false;
            }

            return true;
        }

        /// <summary>
        /// A null pattern lists every file in the folder.
        /// </summary>
        [LogTiming]
        public bool RegisterFolder(string directoryPath, [Optional] string fileNamePattern)
        {
            try
            {
                // A relative directory is resolved against the current directory. Each file goes
                // through RegisterAssembly, which logs a failure and returns false without
                // stopping the loop or changing this method's result. Only errors outside it, such
                // as listing the folder, reach the handlers below. For example, with "*.dll" in a
                // folder holding a.dll and notes.txt, only a.dll is tried. With a null pattern,
                // notes.txt is also tried and logged as failed.
                foreach (string file in Directory.GetFiles(Path.GetFullPath(directoryPath), fileNamePattern ?? "*"))
                {
                    this.RegisterAssembly(file);
                }
            }
            catch (ReflectionTypeLoadException ex)
            {
                this.logger.Error(ex, "Unable to register directory '{0}' ('{1}') : {2} ({3})", directoryPath, fileNamePattern, ex.Message);

                foreach (var loaderException in ex.LoaderExceptions)
                {
                    this.logger.Error(loaderException, "LaoderException {0}", loaderException.Message);
                }

                return false;
            }
            catch (Exception e)
            {
                this.logger.Error(
                    e,
                    "Unable to register directory '{0}' ('{1}') : {2} ({3})",
                    directoryPath,
                    fileNamePattern,
                    e.Message,
                    e.InnerException != null ? e.InnerException.Message : string.Empty);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Empties the aggregate and its duplicate-tracking sets, so parts registered afterwards
        /// are accepted again.
        /// </summary>
        internal void ClearCatalog()
        {
            this.aggregateCatalog.Clear();
        }

        private void RegisterCatalog(ComposablePartCatalog catalog)
        {
            if (catalog == null)
            {
                throw new NullReferenceException();
            }

            try
            {
                // The lock serializes additions. Adding to Catalogs triggers the aggregate's
                // OnChanging, which updates the duplicate-tracking sets.
                lock (this.syncLock)
                {
                    this.aggregateCatalog.Catalogs.Add(catalog);

                    // The count and the debug list come from the added catalog itself, so parts
                    // dropped as duplicates are still counted and listed here.
                    this.logger.Info("{0} Module(s) registered from catalog '{1}'.", catalog.Parts.Count(), catalog.ToString());
                    if (this.logger.IsDebugEnabled)
                    {
                        foreach (var exportInfo in catalog.Parts)
                        {
                            this.logger.Debug("+ Module {0} added", exportInfo.ToString());
                        }
                    }
                }
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Each loader exception is logged separately, then the exception is rethrown. The
                // calling Register method logs it again and returns false.
                this.logger.Error(ex, "Error while loading extensions from catalog {0}", catalog.ToString());

                foreach (var loaderException in ex.LoaderExceptions)
                {
                    this.logger.Error(loaderException.Message);
                }

                throw;
            }
        }
    }
}
