namespace Solvanex.Export
{
    using System;
    using System.ComponentModel.Composition;
    using System.Runtime.CompilerServices;

    using LandeZa.OpticsPro.Interfaces;

    using Solvanex.Export.Interfaces.ExportItem;
    using Solvanex.Export.Interfaces.ExportStatus;

    /// <summary>
    /// Gives each item one status controller, shared by the export items made from it. Items are
    /// held weakly, so a removed item does not stay alive for its controller.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExportStatusService : IExportStatusService
    {
        private readonly object syncLock = new object();
        private readonly ConditionalWeakTable<IDopItem, IExportStatusController> controllersByDopItem = new ConditionalWeakTable<IDopItem, IExportStatusController>();
        private readonly ConditionalWeakTable<IExportItem, IExportStatusController> controllersByExportItem = new ConditionalWeakTable<IExportItem, IExportStatusController>();

        public void Register(IDopItem dopItem, IExportItem exportItem)
        {
            if (exportItem == null)
            {
                throw new ArgumentNullException("exportItem");
            }

            IExportStatusController controller = this.GetController(dopItem);
            lock (this.syncLock)
            {
                this.controllersByExportItem.Remove(exportItem);
                this.controllersByExportItem.Add(exportItem, controller);
            }
        }

        /// <summary>
        /// The film strip asks for every item's controller before any export, so the controller is
        /// made on the first request.
        /// </summary>
        public IExportStatusController GetController(IDopItem dopItem)
        {
            if (dopItem == null)
            {
                throw new ArgumentNullException("dopItem");
            }

            return this.controllersByDopItem.GetValue(dopItem, x => new ExportStatusController());
        }

        public IExportStatusController GetController(IExportItem exportItem)
        {
            if (exportItem == null)
            {
                throw new ArgumentNullException("exportItem");
            }

            IExportStatusController controller;
            if (!this.controllersByExportItem.TryGetValue(exportItem, out controller))
            {
                throw new InvalidOperationException("The export item was not registered with an item.");
            }

            return controller;
        }
    }
}
