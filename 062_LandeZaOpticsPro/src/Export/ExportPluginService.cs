/*
 * Exposes the exporter modules and runs an export in a modal window. InitService fills Exporters
 * from the service locator, so Exporters is null until it has run. ExportItems checks its
 * arguments, opens a WindowExport owned by the main window, hands it the items and the exporter,
 * and blocks until the window closes. The service never vetoes closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Export
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// Registered as an IService, and MEF shares one instance within its container.
    /// </summary>
    [Export(typeof(IService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    class ExportPluginService : IExportPluginService
    {
        IEnumerable<IExporter> exporters;
        public IEnumerable<IExporter> Exporters
        {
            get
            {
                return exporters;
            }
        }

        public void ExportItems(IExporter exporter,  IEnumerable<IDopItem> itemsToExport)
        {
            if (exporter == null)
                throw new ArgumentNullException("exporter");

            if (itemsToExport == null)
                throw new ArgumentNullException("itemsToExport");

            // Items are set before the exporter, and ShowDialog returns only once the window has
            // closed.
            var window = new WindowExport();
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.ItemsToExport = itemsToExport;
            window.SetExporter(exporter);
            window.ShowDialog();           
        }

        #region IService

        public bool CanCloseService()
        {
            return true;            
        }

        public void CloseService()
        {
        }

        public void InitService()
        {
            // Called at service start; the modules found at this moment are kept for later use.
            exporters = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModules<IExporter>();
        }
        #endregion
    }
}
