/*
 * Presents one exporter to the UI. Name, Description and Icon read straight through to the
 * exporter on each access, and ExportCommand runs Export guarded by CanExport. Both check the
 * selection from the IDopSelectionManager obtained through the service locator. Export passes the
 * exporter and the selected items to the export plugin service.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.ViewModel;
using LandeZa.OpticsPro.Export.Service;
using GalaSoft.MvvmLight.Command;

namespace LandeZa.OpticsPro.Export
{
    public class ExporterViewModel : ViewModelBase
    {
        #region Fields

        private IExporter exporter;
        private ICommand exportCommand;
        /// <summary>
        /// Resolved in the field initializer, which runs before the constructor body, so the lookup
        /// happens even when the null check below throws.
        /// </summary>
        private readonly IDopSelectionManager selectionManager = Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>();

        #endregion // Fields

        ///////////////////////////////////////////////////////////////////////////////////////////
        //// Construction / Destruction

        #region Construction / Destruction

        public ExporterViewModel(IExporter exporter)
        {
            // The property getters dereference exporter with no check of their own, so a null one
            // is rejected here.
            if (exporter == null)
            {
                throw new ArgumentNullException("exporter");
            }

            this.exporter = exporter;
            // CanExport becomes the command's can-execute predicate and Export its action.
            this.exportCommand = new RelayCommand(this.Export, this.CanExport);
        }

        #endregion // Construction / Destruction

        ///////////////////////////////////////////////////////////////////////////////////////////
        //// Public interface.
     
        #region Properties

        /// <summary>
        /// Name of the exporter
        /// </summary>
        public string Name
        {
            get
            {
                return this.exporter.Name;
            }
        }

        /// <summary>
        /// Description of the exporter
        /// </summary>
        public string Description
        {
            get
            {
                return this.exporter.Description;
            }
        }

        /// <summary>
        /// Icon of the exporter
        /// </summary>
        public BitmapSource Icon
        {
            get
            {
                return this.exporter.Icon;
            }
        }

        /// <summary>
        /// Export command of the exporter
        /// </summary>
        public ICommand ExportCommand
        {
            get
            {
                return this.exportCommand;
            }
        }

        #endregion // Properties

        #region Private methods

        /// <summary>
        /// Action for the ExportCommand 
        /// </summary>
        private void Export()
        {
            // Checked again because ICommand.Execute can be called without consulting CanExecute;
            // an empty selection does nothing.
            if (selectionManager.SelectedItems.Any())
            {
                // ExportPluginService() resolves the service from the locator on every call.
                Services.Helper.ExportPluginService().ExportItems(this.exporter, this.selectionManager.SelectedItems);
            }
        }

        /// <summary>
        /// Condition to execute ExportCommand
        /// </summary>
        /// <returns>Whether the command can be executed or not</returns>
        private bool CanExport()
        {
            return selectionManager.SelectedItems.Any();
        }

    
        #endregion // Private methods
    }
}
