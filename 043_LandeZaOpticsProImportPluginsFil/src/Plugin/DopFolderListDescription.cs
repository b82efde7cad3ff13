using System.Windows.Media;
using System.Windows.Media.Imaging;

using LandeZa.OpticsPro.Interfaces;
using ReducedResources = LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties.Resources;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Plugin
{
    /// <summary>
    /// Represents an <see cref="IDopListDescription" /> describing the contents of an <see cref="IDopFolder" />.
    /// </summary>
    internal class DopFolderListDescription : IDopListDescription
    {
        #region Fields

        /// <summary>
        /// Cached so that each instance builds its image only once.
        /// </summary>
        private ImageSource icon;

        #endregion

        #region IDopListDescription Members

        /// <summary>
        /// Gets a localized string to display when the <see cref="IDopFolder" /> has no assets.
        /// </summary>
        public string EmptyMessage
        {
            get { return ReducedResources.EmptyFolderMessage; }
        }

        /// <summary>
        /// Gets a localized string to display when the no results are found and filters are present.
        /// </summary>
        public string FilteredMessage
        {
            get { return ReducedResources.FilteredOutFolderMessage; }
        }

        /// <summary>
        /// Gets a localized string to display when the <see cref="IDopFolder" /> contents is loading.
        /// </summary>
        public string LoadingMessage
        {
            get { return ReducedResources.ContentLoading; }
        }

        /// <summary>
        /// Gets the <see cref="IDopFolder" /> icon.
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                // Created by whichever thread first reads Icon, and the image belongs to that
                // thread's dispatcher. There is no lock, so racing readers may build two images.
                if (icon == null)
                {
                    // The file name must match the image resource shipped with the plugin.
                    icon = new BitmapImage(FileSystemPlugin.BuildResourceUri(@"filesystem.png"));
                }

                return icon;
            }
        }

        #endregion
    }
}
