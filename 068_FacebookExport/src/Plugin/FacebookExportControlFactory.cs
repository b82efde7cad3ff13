/*
 * Plugs the Facebook export into the host's export UI. It fixes the export window's size and
 * behaviour, and it builds the options control. Each control gets a view model that combines a new
 * upload client, the current session, the command icon and the dispatcher. Create can only be used
 * with sessions produced by FacebookExportSessionFactory.
 */
using System;
using System.Windows;

using PelveNex.Interfaces;

using Solvanex.Export.Interfaces.Session;
using Solvanex.Export.Interfaces.Control;
using Solvanex.Export.Common;

using FacebookExport.Interfaces;
using FacebookExport.ViewModels;
using FacebookExport.Views;
using Solvanex.Export.Common.Interfaces.Upload;

namespace FacebookExport.Plugin
{
    internal class FacebookExportControlFactory : IExportControlFactory
    {
        private readonly IPhotoUploadClientFactory<IFacebookClient> facebookClientFactory;
        private readonly Solvanex.Export.Interfaces.ActionCommand.IExportCommandDescriptor commandDescriptor;
        private readonly IDispatcherHelper dispatcher;

        /// <summary>
        /// All three dependencies are required and are checked here, so Create can use them without
        /// null checks.
        /// </summary>
        public FacebookExportControlFactory(IPhotoUploadClientFactory<IFacebookClient> facebookClientFactory, Solvanex.Export.Interfaces.ActionCommand.IExportCommandDescriptor commandDescriptor, IDispatcherHelper dispatcher)
        {
            if (facebookClientFactory == null)
                throw new ArgumentNullException("facebookClientFactory");

            if (commandDescriptor == null)
                throw new ArgumentNullException("commandDescriptor");

            if (dispatcher == null)
                throw new ArgumentNullException("dispatcher");

            this.facebookClientFactory = facebookClientFactory;
            this.commandDescriptor = commandDescriptor;
            this.dispatcher = dispatcher;
        }

        #region IExportControlFactory implementation
        /// <summary>
        /// The session is not read: every export gets a non-resizable, animated window capped at
        /// 500x720.
        /// </summary>
        public IWindowDescription CreateWindowDescription(IExportSession session)
        {
            return new ExportWindowDescription()
            {
                CanResize = false,
                MaxSize = new Size(500, 720),
                IsAnimated = true
            };
        }

        public FrameworkElement Create(IExportSession exportSession)
        {
            // Each call asks the factory for a new client. The cast throws InvalidCastException if
            // the session is not an IFacebookExportSession.
            var viewModel = new FacebookExportControlViewModel(this.facebookClientFactory.Create(), (IFacebookExportSession)exportSession, this.commandDescriptor.Icon, this.dispatcher);
            return new FacebookExportControl() { DataContext = viewModel };
        }
        #endregion
    }
}
