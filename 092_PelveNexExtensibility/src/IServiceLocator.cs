namespace PelveNex.Extensibility
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    #endregion

    #region Delegates

    /// <summary>
    /// Event handler for the ServicesInitialized event
    /// </summary>
    public delegate void ServicesInitializedEventHandler(IServiceLocator serviceLocator);

    #endregion

    #region Interfaces

    /// <summary>
    /// The ServiceLocator interface provides a method to instantiate all MEF parts registered 
    /// </summary>
    public interface IServiceLocator : IService
    {
        /// <summary>
        ///   Gets called when all services in the SL where initialized
        /// </summary>
        event ServicesInitializedEventHandler ServicesInitialized;
        /// <summary>
        /// Gets the service by its contract defined in the service's interface
        /// </summary>
        /// <typeparam name="TServiceType">The service's interface</typeparam>
        /// <returns>The service</returns>
        TServiceType GetService<TServiceType>() where TServiceType : class, IService;
        /// <summary>
        /// GetModule and GetLazyModule return the export for TModuleType, or for contractName when
        /// one is given, and a null name means the type's own contract.
        /// </summary>
        TModuleType GetModule<TModuleType>(string contractName = null) where TModuleType : class, IModuleBase;
        /// <summary>
        /// The Try variants return a module for callers that may find no matching export, whereas
        /// the Get variants are the strict form of the same lookup.
        /// </summary>
        TModuleType TryGetModule<TModuleType>(string contractName = null) where TModuleType : class, IModuleBase;
        Lazy<TModuleType> GetLazyModule<TModuleType>(string contractName = null) where TModuleType : class, IModuleBase;
        /// <summary>
        /// A lazy module is created only on first access to Value.
        /// </summary>
        Lazy<TModuleType> TryGetLazyModule<TModuleType>(string contractName = null) where TModuleType : class, IModuleBase;
        /// <summary>
        /// Gets a module by module interface and view class definition
        /// </summary>
        /// <typeparam name="TModuleType"><c>IModule</c></typeparam>
        /// <typeparam name="TMetadataView"><c>IModuleMetadataView</c></typeparam>
        /// <returns>The Module</returns>
        Lazy<TModuleType, TMetadataView> GetLazyModule<TModuleType, TMetadataView>(string contractName = null) where TModuleType : class, IModuleBase;
        IEnumerable<TModuleType> GetModules<TModuleType>(string contractName = null) where TModuleType : class, IModuleBase;
        IEnumerable<Lazy<TModuleType>> GetLazyModules<TModuleType>(string contractName = null) where TModuleType : class, IModuleBase;
        /// <summary>
        /// The metadata view lets callers filter or order exports without creating them.
        /// </summary>
        IEnumerable<Lazy<TModuleType, TMetadataView>> GetLazyModules<TModuleType, TMetadataView>(string contractName = null) where TModuleType : class, IModuleBase;
        /// <summary>
        /// Fills the import members of an existing object, such as one created outside the locator.
        /// </summary>
        void InjectExtensions(object objectToInject);    
    }

    /// <summary>
    /// Everything registered here only feeds the catalog that the locator is built from.
    /// </summary>
    public interface IServiceLocatorInitializerRegistry
    {
        /// <summary>
        /// When true, initialization may reuse a stored catalog instead of rescanning the
        /// registered sources.
        /// </summary>
        bool UseCachedCatalog { get; set; }
        /// <summary>
        /// Gets the number of extensions registered in the Initializer
        /// </summary>
        int ExtensionCount { get; }
        /// <summary>
        /// Registers the assembly defined by the given path to be used for the ServiceLocator init
        /// </summary>
        /// <param name="assemblyPath">Path to the assembly</param>
        /// <returns><c>bool</c> Is <c>true</c> if the path is valid and the assembly could be loaded</returns>
        bool RegisterAssembly(string assemblyPath);

        /// <summary>
        /// Registers an assembly to be used for the ServiceLocator init
        /// </summary>
        /// <param name="assembly">The assembly to scan for extension points</param>
        /// <returns><c>bool</c> Is <c>true</c> if the given assembly is not in memory already</returns>
        bool RegisterAssembly(System.Reflection.Assembly assembly);
        /// <summary>
        /// Registers a type to be used for the ServiceLocator init
        /// </summary>
        /// <returns><c>bool</c> Is <c>true</c> if type was currently not registered to be used for the ServiceLocator init, otherwise <c>false</c></returns>
        bool RegisterType(Type type);
        /// <summary>
        /// Sets the folder to be scanned for extensions
        /// </summary>
        /// <param name="directoryPath">The directory to be scanned for extension points</param>
        /// <param name="fileNamePattern">The optional pattern to filter the files for extension points</param>
        bool RegisterFolder(string directoryPath, [Optional] string fileNamePattern);
    }

    #endregion Interfaces
}
