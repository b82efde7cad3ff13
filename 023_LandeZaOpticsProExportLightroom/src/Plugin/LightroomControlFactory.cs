/*
 * Supplies the Lightroom export panel: a fixed window description and a WPF control whose view
 * model is built from the current session plus the discovery service and plug-in installer
 * injected here. Both services are required and are checked for null at construction.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.Plugin
{
    using System;
    using System.Windows;

    using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
    using LandeZa.OpticsPro.Export.Lightroom.ViewModels;
    using LandeZa.OpticsPro.Export.Lightroom.Views;

    using Solvanex.Export.Common;
    using Solvanex.Export.Interfaces.Control;
    using Solvanex.Export.Interfaces.Session;

    internal class LightroomControlFactory : IExportControlFactory
    {
        private readonly ILightroomDiscoveryService lightroomDiscoveryService;

        private readonly ILightroomPluginInstaller lightroomPluginInstaller;

        public LightroomControlFactory(ILightroomDiscoveryService lightroomDiscoveryService, ILightroomPluginInstaller lightroomPluginInstaller)
        {
            if (lightroomDiscoveryService == null)
            {
                throw new ArgumentNullException("lightroomDiscoveryService");
            }
            if (lightroomPluginInstaller == null)
            {
                throw new ArgumentNullException("lightroomPluginInstaller");
            }

            this.lightroomDiscoveryService = lightroomDiscoveryService;
            this.lightroomPluginInstaller = lightroomPluginInstaller;
        }

        /// <summary>
        /// The session is not consulted; the window is always 500 wide, between 150 and 315 high,
        /// animated and not resizable by the user.
        /// </summary>
        public IWindowDescription CreateWindowDescription(IExportSession session)
        {
            return new ExportWindowDescription
                       {
                           CanResize = false, 
                           MinSize = new Size(500, 150), 
                           MaxSize = new Size(500, 315), 
                           IsAnimated = true
                       };
        }

        public FrameworkElement Create(IExportSession session)
        {
            // The session must be an ILightroomSession; any other session type makes this cast
            // throw an InvalidCastException.
            var viewModel = new LightroomExportControlViewModel((ILightroomSession)session, this.lightroomDiscoveryService, this.lightroomPluginInstaller);
            return new LightroomExportControl { DataContext = viewModel };
        }
    }
}
