/*
 * Builds the export dialog for a file-export session. One method describes the fixed-width window
 * the host should open, and the other creates the WPF view and binds it to a new view model. The
 * view model receives the session cast to IFileExportSession, together with the two host services
 * this factory holds, so the session passed in must be a file-export session.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using Solvanex.Export.Common;
using Solvanex.Export.Interfaces.Control;
using Solvanex.Export.Interfaces.Session;
using FileExport.ViewModels;
using FileExport.Views;
using FileExport.Interfaces;
using PostSharp.Patterns.Contracts;
using System.Windows;

namespace FileExport.Plugin
{
    class FileExportControlFactory : IExportControlFactory
    {
        #region Fields
        private readonly IOpticsProEliteFeature opticsProEliteFeature;

        private readonly IMainWindowService mainWindowService;
        #endregion

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="FileExportControlFactory"/> class.
        /// </summary>
        public FileExportControlFactory([NotNull] IOpticsProEliteFeature opticsProEliteFeature, [NotNull] IMainWindowService mainWindowService)
        {
            this.opticsProEliteFeature = opticsProEliteFeature;
            this.mainWindowService = mainWindowService;
        }
        #endregion

        #region IExportControlFactory implementation

        #region Methods
        public IWindowDescription CreateWindowDescription(IExportSession session)
        {
            // All three sizes pin the width at 670. The height may range from 500 to 670, and the
            // default height of 0 is passed on as given.
            return new ExportWindowDescription()
            {
                CanResize = false,
                DefaultSize = new Size(670d, 0), 
                MinSize = new Size(670d, 500),
                MaxSize = new Size(670d, 670), 
                IsAnimated = true
            };
        }

        public FrameworkElement Create(IExportSession exportSession)
        {
            // The direct cast throws InvalidCastException if the session does not implement
            // IFileExportSession. Each call builds a fresh view and view model pair that share no
            // state with earlier calls.
            FileExportControlViewModel viewModel = new FileExportControlViewModel((IFileExportSession)exportSession,
                opticsProEliteFeature, mainWindowService);
            FileExportControl view = new FileExportControl()
            {
                DataContext = viewModel
            };
            return view;
        }

        #endregion // Methods

        #endregion // IExportControlFactory implementation
    }
}
