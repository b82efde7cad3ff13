using System;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using Solvanex.Export.Common.Impl.Utils;
using Solvanex.Export.Interfaces;
using Solvanex.Export.Interfaces.Control;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.Session;
using FileExport.Properties;
using FileExport.ViewModels;
using PostSharp.Patterns.Contracts;
using Resources1 = FileExport.Properties.Resources;

namespace FileExport.Plugin
{
    /// <summary>
    /// Defines a factory that creates an export control containing a variety of settings for the export.
    /// Contains also a list of export setting items.
    /// </summary>
    internal class FileExportControlFactory : IExportControlFactory
    {
        #region Fields

        /// <summary>
        /// These are held only to pass into each FileExportControlFieldViewModel.
        /// </summary>
        private readonly IOpticsProEliteFeature opticsProEliteFeature;
        private readonly IMainWindowService mainWindowService;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="FileExportControlFactory" /> class.
        /// </summary>
        /// <param name="opticsProEliteFeature">An instance of the Optics ProElite feature.</param>
        /// <param name="mainWindowService">An instance of the Main Window service.</param>
        public FileExportControlFactory([NotNull] IOpticsProEliteFeature opticsProEliteFeature, 
                                        [NotNull] IMainWindowService mainWindowService)
        {
            // The PostSharp [NotNull] contracts reject nulls before these assignments.
            this.opticsProEliteFeature = opticsProEliteFeature;
            this.mainWindowService = mainWindowService;
        }

        #endregion Constructor

        #region IExportControlFactory Members

        /// <summary>
        /// Creates the control that allows the export settings to be modified by the user.
        /// </summary>
        /// <param name="session">An object containing all information to produce specific export.</param>
        /// <returns>
        /// The user control that allows the modification of export settings.
        /// </returns>
        public IExportControl CreateSettingsControl(IExportSession session)
        {
            // Each call builds a new control and view model; nothing is shared between calls.
            DopListControl control = new DopListControl();
            // session must implement IFileExportSession, as FileExportSession does. Any other
            // session type makes this cast throw InvalidCastException.
            control.DataContext = new FileExportControlViewModel((IFileExportSession)session, this.opticsProEliteFeature, this.mainWindowService);
            return control;
        }

        /// <summary>
        /// Creates the control that allows the options related to the resulting file to be modified by the user.
        /// </summary>
        /// <param name="item">An object containing all information specific to the structure and processing information of a single image file.</param>
        /// <param name="session">An object containing all information to produce specific export.</param>
        /// <returns>
        /// The user control that allows the modification of file specific options.
        /// </returns>
        /// <exception cref="System.NotImplementedException">This API is deprecated and not supported.</exception>
        [Obsolete("This API is deprecated", true)]
        public IExportControl CreateItemControl(IExportItem item, IExportSession session)
        {
            // The interface still requires this member. Obsolete with error=true only stops
            // compiled code that calls it on this class; a call through IExportControlFactory
            // still compiles and then throws NotImplementedException.
            throw new NotImplementedException(Resources1.NotImplemented);
        }

        #endregion IExportControlFactory Members
    }
}
