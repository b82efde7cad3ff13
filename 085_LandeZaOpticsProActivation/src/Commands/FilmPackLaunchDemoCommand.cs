/*
 * Routed command that starts the FilmPack demo. It is enabled exactly when the injected FilmPack
 * feature reports CanLaunchDemo, and running it asks that feature to show its start-demo dialog,
 * passing the application's main window. Composition creates one shared instance, so every binding
 * of the command works against the same feature object.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Activation.Feature;

namespace LandeZa.OpticsPro.Activation.Commands
{
    [ExportModuleType("FilmPackLaunchDemoCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FilmPackLaunchDemoCommand : ActivationCommand
    {
        private readonly FilmPackAllFeature filmPackAllFeature;

        [ImportingConstructor]
        public FilmPackLaunchDemoCommand(FilmPackAllFeature filmPackAllFeature)
        {
            if (filmPackAllFeature == null)
            {
                throw new ArgumentNullException("filmPackAllFeature");
            }
            this.filmPackAllFeature = filmPackAllFeature;
        }


        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = filmPackAllFeature.CanLaunchDemo;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            filmPackAllFeature.ShowStartDemoDialog(Application.Current.MainWindow);
        }
    }
}
