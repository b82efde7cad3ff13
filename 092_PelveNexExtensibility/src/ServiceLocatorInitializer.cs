using System;
using System.ComponentModel.Composition.Hosting;
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace PelveNex.Extensibility
{
    /// <summary>
    /// ** IS NOT MEFABLE **
    /// Initialize the Service locator :<br/>
    /// In order to get available <see cref="IModuleBase"/> a <see cref="CompositionContainer"/> needs to be created.<br/>
    /// The container contains all <see cref="IModuleBase"/> that are defined as defined in a <see cref="PelveNex.Extensibility"/> euther  by : <br/>
    ///  -The assembly providing them belongs to the calling assembly location.<br/>
    ///  -The assembly providing them has been added to the <see cref="Registry"/>.<br/> 
    /// So all <see cref="PelveNex.Extensibility"/> modules must be loaded before they are added to the registry.<br/>
    /// By default only plugins that belongs to the calling assembly are loaded. To load other <see cref="IModuleBase"/> they must be added to the registry.
    /// </summary>
    public static class ServiceLocatorInitializer
    {
        private static CompositionContainer container;
        private static readonly ILogger Logger;
        private static readonly ServiceLocatorInitializerRegistry registry;
        private static readonly object syncLock;
        private static bool initialized;

        static ServiceLocatorInitializer()
        {
            syncLock = new Object();
            registry = new ServiceLocatorInitializerRegistry();
            Logger = Log.Helper.Extensibility();
        }

        /// <summary>
        /// Determine if the Services are Initialized
        /// </summary>
        /// <returns>True is <see cref=" Initialize"/> has been called</returns>
        public static bool IsInitialized
        {
            get { return initialized; }
        }

        /// <summary>
        /// Registry of the assemblies that needs to be known to build the
        /// <see cref="CompositionContainer"/>.
        /// </summary>
        public static IServiceLocatorInitializerRegistry Registry
        {
            get { return registry; }
        }

        internal static ServiceLocator ServiceLocator
        {
            get;
            private set;
        }

        internal static CompositionContainer Container
        {
            get { return container; }
        }

        /// <summary>
        /// Initialize the Services by :<br/>
        /// - Creation of <see cref="PelveNex.Extensibility"/> as stated on <see cref="ServiceLocatorInitializer"/> <br/>
        /// - Initialization of all the  <see cref="IService"/> ordered by their init order.<br/>
        /// </summary>
        public static void Initialize()
        {
            lock (syncLock)
            {
                if (!initialized)
                {
                    // The library's own assembly is always registered, so its ServiceLocator
                    // export can be found.
                    registry.RegisterAssembly(typeof(ServiceLocatorInitializer).Assembly);
                    Logger.Info("Initializing service Locator");
                    container = CreateContainer();
                    // The locator must come from the container so its ContainerModule import is
                    // satisfied.
                    ServiceLocator = container.GetExportedValue<ServiceLocator>();
                    ServiceLocator.InitializeServices();
                    // Set only after all services initialized; if one throws, the flag stays false
                    // while the container remains assigned.
                    initialized = true;
                    Logger.Info("Service Locator Initialized");
                }
                else
                {
                    Logger.Warn("ServiceLocator allready initialized.");
                }
            }
        }

        /// <summary>
        /// Clean the locator..
        /// </summary>
        public static bool UnInitialize()
        {
            lock (syncLock)
            {
                // Nothing is torn down unless every service agrees to close; a refusal returns
                // false and leaves everything running.
                if (initialized)
                {
                    Logger.Info("Uninitializing service Locator");
                    if (ServiceLocator.RequestClosingServices())
                    {
                        ServiceLocator.CloseServices();
                        ServiceLocator = null;
                        DisposeContainer();
                        // The catalog is cleared so a later Initialize starts again from the
                        // library's own assembly.
                        registry.ClearCatalog();
                        initialized = false;
                    }
                    else
                    {
                        Logger.Info("Service Locator can not be uninitialized : some service are still running.");
                        return false;
                    }
                }
                else
                {
                    Logger.Warn("ServiceLocator not initialized.");
                }
            }
            // Also true when the locator was never initialized, so callers cannot tell a no-op
            // from a real shutdown.
            return true;
        }

        private static CompositionContainer CreateContainer()
        {
            // Registry lock held so the catalog is not changed while the container is built over
            // it.
            lock (registry.SyncLock)
            {
                // The true argument makes the container thread-safe, because lookups can come from
                // any thread.
                return new CompositionContainer(registry.Catalog, true);
            }
        }

        private static void DisposeContainer()
        {
            lock (registry.SyncLock)
            {
                container.Dispose();
                container = null;
            }
        }
    }
}
