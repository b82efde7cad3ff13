/*
 * Resolves services and modules from the MEF container held by the imported container module,
 * logging and rethrowing lookup failures. The Try variants return null instead, but only for
 * failures during lookup. The locator is itself a shared IService with init order 0, and
 * ServiceLocatorInitializer drives the lifecycle. InitializeServices starts every IService in
 * ascending init order and raises ServicesInitialized. RequestClosingServices asks services for
 * consent, and CloseServices shuts them down in descending order before releasing their exports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PostSharp.Extensibility;

namespace PelveNex.Extensibility
{
    /// <summary>Service locator implementation</summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ServiceLocator))]
    [Export(typeof(IServiceLocator))]
    [ServiceInitOrder(0)]
    internal class ServiceLocator : IServiceLocator
    {
        private readonly ILogger logger = Log.Helper.Extensibility();

        #region Imports

        /// <summary>
        /// Set by MEF when the container creates this part; every lookup below goes through it, so
        /// the locator is only usable once composed.
        /// </summary>
        [Import]
        internal ExtensionContainerModule ContainerModule { get; set; }

        #endregion

        #region IServiceLocator Members

        public TServiceType GetService<TServiceType>()
            where TServiceType : class, IService
        {
            try
            {
                // Uses the type's default contract; MEF throws when no export or more than one
                // export matches. The error is logged, then rethrown with its stack intact.
                return ContainerModule.Container.GetExport<TServiceType>().Value;
            }
            catch (Exception e)
            {
                logger.Error("Unable to get service '{0}' from the registry : {1}", typeof(TServiceType).Name, e.Message);
                throw;
            }
        }

        public TModuleType GetModule<TModuleType>(string contractName)
            where TModuleType : class, IModuleBase
        {
            // Reading Value creates the module, so creation errors surface here rather than in the
            // lookup's catch, and are not logged.
            return GetLazyModule<TModuleType>(contractName).Value;
        }

        public TModuleType TryGetModule<TModuleType>(string contractName)
            where TModuleType : class, IModuleBase
        {
            // Only lookup failures yield null; an error raised while creating the module through
            // Value still propagates.
            Lazy<TModuleType> lazyModule = TryGetLazyModule<TModuleType>(contractName);
            return lazyModule == null ? null : lazyModule.Value;
        }

        public Lazy<TModuleType> GetLazyModule<TModuleType>(string contractName)
            where TModuleType : class, IModuleBase
        {
            return GetLazyModule<TModuleType>(contractName, false);
        }

        /// <summary>
        /// With silentCatch set, failures are swallowed without logging and null is returned;
        /// otherwise they are logged and rethrown.
        /// </summary>
        private Lazy<TModuleType> GetLazyModule<TModuleType>(string contractName, bool silentCatch)
            where TModuleType : class, IModuleBase
        {
            try
            {
                return ContainerModule.Container.GetExport<TModuleType>(contractName);
            }
            catch (Exception e)
            {
                if (!silentCatch)
                {
                    logger.Error("Unable get module {0} from the registry ({1})", typeof(TModuleType).Name, e.Message);
                    throw;
                }
                return null;
            }
        }

        public Lazy<TModuleType> TryGetLazyModule<TModuleType>(string contractName)
            where TModuleType : class, IModuleBase
        {
            return GetLazyModule<TModuleType>(contractName, true);
        }

        public Lazy<TModuleType, TMetadataView> GetLazyModule<TModuleType, TMetadataView>(string contractName)
            where TModuleType : class, IModuleBase
        {
            try
            {
                // MEF fills the metadata view from the export's metadata, which can be read
                // without creating the module.
                return ContainerModule.Container.GetExport<TModuleType, TMetadataView>(contractName);
            }
            catch (Exception e)
            {
                logger.Error("Unable get module {0} from the registry ({1})", typeof(TModuleType).Name, e.Message);
                throw;
            }
        }

        public IEnumerable<TModuleType> GetModules<TModuleType>(string contractName)
            where TModuleType : class, IModuleBase
        {
            try
            {
                // GetExportedValues creates every matching module inside the try, so creation
                // failures are logged too. A null contract name selects the type's default
                // contract.
                return ContainerModule.Container.GetExportedValues<TModuleType>(contractName);
            }
            catch (Exception e)
            {
                logger.Error("Unable to get modules of type '{0}' from the registry : {1}", typeof(TModuleType).Name, e.Message);
                throw;
            }
        }

        public IEnumerable<Lazy<TModuleType>> GetLazyModules<TModuleType>(string contractName)
            where TModuleType : class, IModuleBase
        {
            try
            {
                // Returns lazy wrappers, so creation errors appear only later when Value is read,
                // outside this catch.
                return ContainerModule.Container.GetExports<TModuleType>(contractName);
            }
            catch (Exception e)
            {
                logger.Error("Unable to get modules of type '{0}' from the registry : {1}", typeof(TModuleType).Name, e.Message);
                throw;
            }
        }

        public IEnumerable<Lazy<TModuleType, TMetadataView>> GetLazyModules<TModuleType, TMetadataView>(string contractName)
            where TModuleType : class, IModuleBase
        {
            try
            {
                return ContainerModule.Container.GetExports<TModuleType, TMetadataView>(contractName);
            }
            catch (Exception e)
            {
                logger.Error("Unable to get modules of type '{0}' from the registry : {1}", typeof(TModuleType).Name, e.Message);
                throw;
            }
        }

        public void InjectExtensions(Object objectToInject)
        {
            if (objectToInject == null)
            {
                throw new NullReferenceException();
            }
            ContainerModule.Container.ComposeParts(objectToInject);
        }

        public event ServicesInitializedEventHandler ServicesInitialized;

        #endregion

        #region IService Members

        public void InitService()
        {
        }

        public Boolean CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        #endregion

        #region  Class Methods

        /// <summary>
        /// Ordering by InitOrder lets a service rely on lower-numbered services being initialized
        /// first: orders 0, 5 and 10 run in that sequence. OrderBy is stable, so equal orders keep
        /// the container's order. The null contract selects IService's default contract. The list
        /// comes through the helper, which returns this instance unless a custom locator was set.
        /// </summary>
        internal void InitializeServices()
        {
            //Services A and B are IService. A needs to init B
            //In this case we want A or B to call service.GetService<B>() or service.Init(B);
            //Helps to manage reference order between services or to have evolving count of services.
            var lazyServices=Services.Helper.ServiceLocator().GetLazyModules<IService, IServiceInitOrderMatadataView>(null)
                .OrderBy(lazyService => lazyService.Metadata.InitOrder);

            foreach (var service in lazyServices)
            {
                // Reading Value here creates the service before its InitService runs.
                logger.Info("Initializing service '{0}' (init order = {1}).", service.Value.GetType().Name, service.Metadata.InitOrder);
                service.Value.InitService();
            }
            // Subscribers are notified only after every service has been initialized.
            RaiseServicesInitialized();
        }

        internal Boolean RequestClosingServices()
        {
            // GetExportedValues creates any service not yet created. The first service that
            // refuses ends the loop with false, so later ones are not asked.
            foreach (var service in ContainerModule.Container.GetExportedValues<IService>())
            {
                if (!service.CanCloseService())
                {
                    return false;
                }
            }
            return true;
        }

        internal void CloseServices()
        {
            //Initial closing order must be the reverse of the initialization order
            var lazyServices = Services.Helper.ServiceLocator().GetLazyModules<IService, IServiceInitOrderMatadataView>(null)
                .OrderByDescending(lazyService => lazyService.Metadata.InitOrder);

            // For example, services with orders 0, 5 and 10 close as 10, 5, 0, so a service still
            // has the lower-numbered services it used during start while it closes.
            foreach (var service in lazyServices)
            {
                logger.Info("Closing service '{0}' (init order = {1}).", service.Value.GetType().Name, service.Metadata.InitOrder);
                service.Value.CloseService();
            }

            // After every service has closed, the IService exports are handed back to the
            // container.
            ContainerModule.Container.ReleaseExports(ContainerModule.Container.GetExports<IService>());
        }

        private void RaiseServicesInitialized()
        {
            // Copying the delegate to a local means a concurrent unsubscribe between the check and
            // the call cannot make the invoked handler null.
            var handler = ServicesInitialized;
            if (handler != null)
                handler(this);
        }

        #endregion
    }
}
