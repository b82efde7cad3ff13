/*
 * Creates the action descriptor for an export: it casts the session to the Facebook session to get
 * its album, loads the 20x20 icon from the assembly's pack resources, and takes the localized
 * tooltip. A session of another type makes the cast throw.
 */
using Solvanex.Export.Interfaces.ActionCommand;
using Solvanex.Export.Interfaces.Session;
using FacebookExport.Interfaces;
using FacebookExport.Properties;
using LandeZa.OpticsPro.Interfaces.Progression;
using System;
using System.Windows.Media.Imaging;
using PelveNex;

namespace FacebookExport.ActionCommand
{
    class FacebookActionCommandFactory : IActionCommandFactory
    {
        public IActionCommandDescriptor Create(IExportSession exportSession, IProgression progression)
        {
            if (exportSession == null)
                throw new ArgumentNullException("exportSession");

            var session = (IFacebookExportSession)exportSession;

            var icon = new BitmapImage(new Uri("pack://application:,,,/FacebookExport;component/Resources/ActionCommandIcon_20x20.png"));
            var tooltip = Resources.GoToFacebook;

            return new FacebookActionCommandDescriptor(icon, tooltip, progression, session.Album);
        }
    }
}
