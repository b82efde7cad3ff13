/*
 * Sets a star rating on images from a keyboard gesture or an item parameter. The abstract command
 * holds its target rating and applies it either to the whole current selection or to one
 * film-strip item. Six shared subclasses each bind Ctrl with a top-row digit and the matching
 * numpad digit to a rating from nothing up to five stars. Applying a rating an item already has
 * clears it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    [ExportModuleType]
    public abstract class ImageRatingCommand : ImageCommand
    {
        private readonly IDopSelectionManager selectionManager;
        private readonly Rating rating;
        private readonly Settings settings;

        /// <summary>
        /// The NotNull contracts reject a null selection manager or settings at construction;
        /// rating is the level this subclass applies.
        /// </summary>
        protected ImageRatingCommand(IEnumerable<Tuple<Key, ModifierKeys>> gestures, [NotNull] IDopSelectionManager selectionManager, [NotNull] Settings settings, Rating rating)
            : base(gestures)
        {
            this.selectionManager = selectionManager;
            this.settings = settings;
            this.rating = rating;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var dopItemViewModel = e.Parameter as DopItemViewModel;

            // The toggle happens only when a view model is passed: if that item already has this
            // rating, it is reset to Rating.Nothing, so Ctrl+3 on a three-star item clears it.
            // Gestures with no parameter always set the rating.
            var ratingToUse = dopItemViewModel != null && dopItemViewModel.RatingViewModel.Rating == rating ? Rating.Nothing : rating;

            // A clicked item that belongs to the selection rates the whole selection, and a call
            // with no parameter does the same; a clicked item outside the selection is rated alone
            // and the selection is left as is.
            if (dopItemViewModel == null || selectionManager.SelectedItems.FirstOrDefault(item => dopItemViewModel.DopItem == item) != null)
            {
                // The selection is copied to a list before ratings change, so the loop does not
                // enumerate SelectedItems while assigning.
                foreach (var item in selectionManager.SelectedItems.ToList())
                {
                    item.Rating = ratingToUse;
                }
            }
            else
            {
                dopItemViewModel.RatingViewModel.Rating = ratingToUse;
            }            
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // With no parameter the command needs a primary selection and PrefsShowThumbnailStars
            // other than 1. Any non-null parameter enables it regardless of that setting.
            e.CanExecute = (settings.PrefsShowThumbnailStars != 1 && selectionManager.PrimarySelectedItem != null) || e.Parameter != null;
        }
    }

    /// <summary>
    /// Ctrl+0 or Ctrl+NumPad0 applies Rating.Nothing, and the toggle also resolves to Nothing, so
    /// this gesture always clears the rating.
    /// </summary>
    [ExportModuleType("ImageRating0Command", typeof (BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImageRating0Command : ImageRatingCommand
    {
        [ImportingConstructor]
        public ImageRating0Command(IDopSelectionManager selectionManager) 
            : base(new[] {new Tuple<Key, ModifierKeys>(Key.D0, ModifierKeys.Control), new Tuple<Key, ModifierKeys>(Key.NumPad0, ModifierKeys.Control)}, selectionManager, Settings.Default, Rating.Nothing)
        {            
        }
    }

    [ExportModuleType("ImageRating1Command", typeof (BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImageRating1Command : ImageRatingCommand
    {
        [ImportingConstructor]
        public ImageRating1Command(IDopSelectionManager selectionManager)
            : base(new[] { new Tuple<Key, ModifierKeys>(Key.D1, ModifierKeys.Control), new Tuple<Key, ModifierKeys>(Key.NumPad1, ModifierKeys.Control) }, selectionManager, Settings.Default, Rating.OneStar)
        {
        }
    }

    [ExportModuleType("ImageRating2Command", typeof (BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImageRating2Command : ImageRatingCommand
    {
        [ImportingConstructor]
        public ImageRating2Command(IDopSelectionManager selectionManager)
            : base(new[] { new Tuple<Key, ModifierKeys>(Key.D2, ModifierKeys.Control), new Tuple<Key, ModifierKeys>(Key.NumPad2, ModifierKeys.Control) }, selectionManager, Settings.Default, Rating.TwoStars)
        {
        }
    }

    [ExportModuleType("ImageRating3Command", typeof (BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImageRating3Command : ImageRatingCommand
    {
        [ImportingConstructor]
        public ImageRating3Command(IDopSelectionManager selectionManager)
            : base(new[] { new Tuple<Key, ModifierKeys>(Key.D3, ModifierKeys.Control), new Tuple<Key, ModifierKeys>(Key.NumPad3, ModifierKeys.Control) }, selectionManager, Settings.Default, Rating.ThreeStars)
        {
        }
    }

    [ExportModuleType("ImageRating4Command", typeof (BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImageRating4Command : ImageRatingCommand
    {
        [ImportingConstructor]
        public ImageRating4Command(IDopSelectionManager selectionManager)
            : base(new[] { new Tuple<Key, ModifierKeys>(Key.D4, ModifierKeys.Control), new Tuple<Key, ModifierKeys>(Key.NumPad4, ModifierKeys.Control) }, selectionManager, Settings.Default, Rating.FourStars)
        {
        }
    }

    [ExportModuleType("ImageRating5Command", typeof (BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImageRating5Command : ImageRatingCommand
    {
        [ImportingConstructor]
        public ImageRating5Command(IDopSelectionManager selectionManager)
            : base(new[] { new Tuple<Key, ModifierKeys>(Key.D5, ModifierKeys.Control), new Tuple<Key, ModifierKeys>(Key.NumPad5, ModifierKeys.Control) }, selectionManager, Settings.Default, Rating.FiveStars)
        {
        }
    }
}
