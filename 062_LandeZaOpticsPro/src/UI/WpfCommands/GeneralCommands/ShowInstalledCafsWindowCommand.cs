/*
 * Shows the installed-modules window as a modal dialog centred over the main window, handing it
 * the profiles manager and downloader that MEF injects into the shared command instance.
 */
using PelveNex.Extensibility.Attributes;
using PelveNex.Profiles.Interfaces;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("ShowInstalledCafsWindowCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ShowInstalledCafsWindowCommand : GeneralCommand
    {
        private readonly IProfilesManager profilesManager;
        private readonly IProfilesDownloader profilesDownloader;

        /// <summary>
        /// The other injecting constructors in these commands check for null, but these arguments
        /// are stored as given, so a null value reaches the InstalledModules window unchanged.
        /// </summary>
        [ImportingConstructor]
        public ShowInstalledCafsWindowCommand(IProfilesManager profilesManager, IProfilesDownloader profilesDownloader)
        {
            this.profilesManager = profilesManager;
            this.profilesDownloader = profilesDownloader;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // A new window is built on every execution, and ShowDialog blocks until it is closed.
            InstalledModules installedModulesWin = new InstalledModules(profilesManager, profilesDownloader);
            installedModulesWin.Owner = MainWindow.MainWin;
            installedModulesWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            installedModulesWin.ShowDialog();
        }
    }
}
