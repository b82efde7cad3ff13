using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    /// <summary>
    /// Base of the ImageRankingNCommand classes: gives every selected image the rank of the
    /// subclass. A rank is stored as the image's rating of the same level (Rank3 is three stars).
    /// </summary>
    [ExportModuleType]
    public abstract class ImageRankingCommand : ImageCommand
    {
        private readonly IDopSelectionManager selectionManager;
        private readonly Rank rank;

        protected ImageRankingCommand([NotNull] IDopSelectionManager selectionManager, Rank rank, IEnumerable<Tuple<Key, ModifierKeys>> gestures)
            : base(gestures)
        {
            this.selectionManager = selectionManager;
            this.rank = rank;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Iterates over a snapshot, so the selection may change while ratings are set.
            foreach (IDopItem item in selectionManager.SelectedItems.ToList())
            {
                item.Rating = (Rating)(int)rank;
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = selectionManager.PrimarySelectedItem != null;
        }
    }
}
