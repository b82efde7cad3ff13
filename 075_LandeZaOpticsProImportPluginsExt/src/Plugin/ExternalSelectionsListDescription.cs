namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Plugin
{
    using System;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Properties;

    /// <summary>
    /// Description of an ExternalSelections gallery.
    /// </summary>
    public class ExternalSelectionsListDescription : IDopListDescription
    {
        /// <summary>
        /// The icon is loaded once on first use and shared by all descriptions. Freezing makes it
        /// read-only, so it can be used from any thread.
        /// </summary>
        internal static readonly Lazy<ImageSource> FallbackIcon = new Lazy<ImageSource>(
            () =>
                {
                    var source = new BitmapImage(ExternalSelectionsPlugin.BuildResourceUri("ExternalSelection.png"));
                    source.Freeze();
                    return source;
                });

        private readonly IApplication application;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalSelectionsListDescription"/> class.
        /// </summary>
        /// <param name="application">The application.</param>
        public ExternalSelectionsListDescription(IApplication application = null)
        {
            // A null application makes Icon always return the fallback icon.
            this.application = application;
        }

        /// <summary>
        /// Gets a message that is displayed when the list is empty.
        /// </summary>
        /// <value>The message.</value>
        public string EmptyMessage => string.Empty;

        /// <summary>
        /// Gets the message that is displayed when all items are filtered out.
        /// </summary>
        /// <value>The message.</value>
        public string FilteredMessage => Resources.ContentIsFilteredOut;

        /// <summary>
        /// Gets the message that is displayed when the list is loading.
        /// </summary>
        /// <value>The message.</value>
        public string LoadingMessage => Resources.ContentLoading;

        /// <summary>
        /// Gets the small representation of an icon that represents this collection.
        /// </summary>
        /// <value>The icon .</value>
        public ImageSource Icon
        {
            get
            {
                // The application's own icon is used only while the application is available.
                // Otherwise the shared fallback is shown, so an entry never lacks an icon.
                if (this.application != null && this.application.IsAvailable())
                {
                    return this.application.Icon; // small icon.
                }

                return FallbackIcon.Value;
            }
        }
    }
}
