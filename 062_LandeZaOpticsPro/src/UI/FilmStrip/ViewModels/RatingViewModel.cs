/*
 * Presents an item's rating for the film strip and writes edits back to the item. Reads go through
 * a rating helper that decides which rating applies and where it comes from. The tooltip names the
 * first source found, checking the item's own rating, then XMP, then EXIF. Rating changes on the
 * item, source swaps and metadata changes on a single source all queue a refresh on the dispatcher
 * that re-raises the three bound properties. Cleanup detaches from the item and from the current
 * source.
 */
using System.ComponentModel;

using PelveNex;
using PelveNex.Interfaces;
using PelveNex.ViewModel;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Properties;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.FilmStrip.ViewModels
{
    public class RatingViewModel : ViewModelBase
    {
        #region Fields

        private readonly IRatingHelper ratingHelper;
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly IDopItem dopItem;

        /// <summary>
        /// Tracked so the metadata handler can be detached from the same source after a swap.
        /// </summary>
        private IDopSource source;

        #endregion

        #region (De)Construction

        public RatingViewModel([NotNull] IDopItem dopItem, [NotNull] IRatingHelper ratingHelper, [NotNull] IDispatcherHelper dispatcherHelper)
        {
            this.dopItem = dopItem;
            this.ratingHelper = ratingHelper;
            this.dispatcherHelper = dispatcherHelper;
            source = dopItem.Source;

            RegisterEvents();
            RegisterSourceEvents();
        }

        public override void Cleanup()
        {
            base.Cleanup();
            UnregisterSourceEvents();
            UnregisterEvents();
        }

        #endregion

        #region Public properties

        public Rating Rating
        {
            // A null from the helper is shown as Rating.Nothing, so bindings never receive null.
            get { return ratingHelper.GetRating(dopItem) ?? Rating.Nothing; }
            set
            {
                // Assigns the rating and saves at once. No notification is raised here; the view
                // refreshes through OnPropertyChanged if the item raises a Rating change.
                dopItem.Rating = value;
                dopItem.Save();
            }
        }

        public bool HasDopRating
        {
            get { return ratingHelper.HasDopRating(dopItem); }
        }

        public string ToolTip
        {
            get
            {
                // An empty rating has no tooltip, whatever its origin.
                if (Rating == Rating.Nothing)
                    return null;

                // Example: a rating for which both HasDopRating and HasXmpRating are true shows
                // the item-rating tooltip, because that check comes first.
                if (HasDopRating)
                    return Resources.DopRatingToolTip;

                if (HasXmpRating)
                    return Resources.XmpRatingToolTip;

                if (HasExifRating)
                    return Resources.ExifRatingToolTip;

                return null;
            }
        }

        private bool HasXmpRating
        {
            get { return ratingHelper.HasXmpRating(dopItem); }
        }

        private bool HasExifRating
        {
            get { return ratingHelper.HasExifRating(dopItem); }
        }

        #endregion

        #region Private methods

        private void RegisterEvents()
        {
            dopItem.PropertyChanged += OnPropertyChanged;
            dopItem.SourceChanged += OnSourceChanged;
        }

        private void UnregisterEvents()
        {
            dopItem.PropertyChanged -= OnPropertyChanged;
            dopItem.SourceChanged -= OnSourceChanged;
        }

        private void RegisterSourceEvents()
        {
            var singleSource = source as IDopSingleSource;
            if (singleSource != null)
                singleSource.MetadataChanged += OnDopItemMetadataChanged;
        }

        private void UnregisterSourceEvents()
        {
            var singleSource = source as IDopSingleSource;
            if (singleSource != null)
                singleSource.MetadataChanged -= OnDopItemMetadataChanged;
        }

        private void OnSourceChanged(object sender, IDopSource previousSource, IDopSource newSource)
        {
            // Repeat notifications for the source already held are ignored.
            if (!ReferenceEquals(newSource, source))
            {
                UnregisterSourceEvents();

                source = newSource;

                RegisterSourceEvents();

                RefreshAsync();
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change named Rating triggers a refresh, matched by a literal string; other
            // item property changes are ignored.
            if (e.PropertyName == "Rating")
                RefreshAsync();
        }

        private void OnDopItemMetadataChanged(IDOPMetadata sender)
        {
            RefreshAsync();
        }

        private void RefreshAsync()
        {
            // Refresh is queued rather than run inline, so all three notifications are raised
            // through the dispatcher.
            dispatcherHelper.DispatchAsync(Refresh);
        }

        private void Refresh()
        {
            RaisePropertyChanged(() => Rating);
            RaisePropertyChanged(() => HasDopRating);
            RaisePropertyChanged(() => ToolTip);
        }
        #endregion
    }
}
