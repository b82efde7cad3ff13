using System;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Tests
{
    /// <summary>
    /// Starts the service locator once, as the program does, with the services the catalogue's
    /// folders ask for.
    /// </summary>
    public static class Program
    {
        private static readonly Lazy<IServiceLocator> locator = new Lazy<IServiceLocator>(() =>
        {
            if (!ServiceLocatorInitializer.Registry.RegisterType(typeof(LandeZa.OpticsPro.DataModels.Handlers.DopVolumeHandler)))
            {
                throw new InvalidOperationException("Can't register " + typeof(LandeZa.OpticsPro.DataModels.Handlers.DopVolumeHandler));
            }

            ServiceLocatorInitializer.Initialize();
            return Services.Helper.ServiceLocator();
        });

        public static IServiceLocator Locator { get { return locator.Value; } }
    }
}
