namespace PelveNex.Extensibility
{
    /// <summary>
    /// Any type that the service locator can discover (see CacheAssemblyExtensionAttribute).
    /// </summary>
    public interface IExtension
    {
    }

    /// <summary>
    /// A module that the service locator returns through GetModule / GetModules.
    /// </summary>
    public interface IModuleBase : IExtension
    {
    }

    /// <summary>
    /// A module of which every caller gets the one shared instance.
    /// </summary>
    public interface ISharedModule : IModuleBase, IExtension
    {
    }

    /// <summary>
    /// A module that is not required to be shared.
    /// </summary>
    public interface IModule : IModuleBase, IExtension
    {
    }
}
