/*
 * Code-behind for the export control; when the control loads it runs the view model's
 * PreAuthenticateCommand with no parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using FlickrExport.ViewModels;
using GalaSoft.MvvmLight.Command;

namespace FlickrExport.Views 
{
    /// <summary>
    /// Interaction logic for FlickrExportControl.xaml
    /// </summary>
    public partial class FlickrExportControl
    {
        public FlickrExportControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast needs DataContext to already be a FlickrExportControlViewModel when Loaded
        /// fires.
        /// </summary>
        private void FlickrExportControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            ((FlickrExportControlViewModel)this.DataContext).PreAuthenticateCommand.Execute(null);
        }
    }
}
