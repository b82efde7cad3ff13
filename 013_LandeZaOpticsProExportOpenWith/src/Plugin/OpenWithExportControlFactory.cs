/*
 * Supplies the Open With export dialog: a non-resizable, animated window and a view bound to a
 * view model built from the session. The width is fixed at 500 because the minimum and maximum
 * widths match. The height may range from 150 to 320.
 */
using System.Windows;
using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
using LandeZa.OpticsPro.Export.OpenWith.Properties;
using LandeZa.OpticsPro.Export.OpenWith.ViewModels;
using LandeZa.OpticsPro.Export.OpenWith.Views;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;

using Solvanex.Export.Common;
using Solvanex.Export.Interfaces.Control;
using Solvanex.Export.Interfaces.Session;

namespace LandeZa.OpticsPro.Export.OpenWith.Plugin
{
    internal class OpenWithExportControlFactory : IExportControlFactory
    {
        public IWindowDescription CreateWindowDescription(IExportSession session)
        {
            return new ExportWindowDescription
            {
                CanResize = false,
                MinSize = new Size(500, 150),
                MaxSize = new Size(500, 320),
                IsAnimated = true
            };
        }

        public FrameworkElement Create(IExportSession exportSession)
        {
            // The cast requires the session to implement IOpenWithSession; any other session type
            // throws InvalidCastException here.
            var vm = new OpenWithControlViewModel((IOpenWithSession)exportSession, DirectoryHelper.Instance);
            FrameworkElement control = new OpenWithControl
            {
                DataContext = vm
            };

            return control;
        }
    }
}
