/*
 * Code-behind for a window showing item properties: clicking a name text block whose Tag holds an
 * item with a file source opens Explorer with that file selected, and the close button closes the
 * window.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Solvanex.UI.Controls;
using System.Windows;
using PelveNex.SystemInfos;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// Interaction logic for ImagePropertiesWindow.xaml
    /// </summary>
    public partial class ImagePropertiesWindow : DopWindow
    {
        public ImagePropertiesWindow()
        {
            InitializeComponent();
        }

        private void OnNameThumbnailToolTipClick(object sender, MouseButtonEventArgs e)
        {
            var item = (sender as TextBlock).Tag as IDopItem;
            if (item != null)
            {
                // Only items backed by a file source have a path to reveal; any other source, or a
                // missing item, leaves the click without effect.
                var source = item.Source as IDopFileSource;
                if (source != null)
                    ProcessHelper.Instance.TryStart("explorer.exe", string.Format("/select,\"{0}\"", source.FullPath));
            }
        }

        private void OnCloseButton(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
