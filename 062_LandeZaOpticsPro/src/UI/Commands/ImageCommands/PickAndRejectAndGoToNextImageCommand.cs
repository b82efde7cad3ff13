/*
 * Shared logic for commands that set an image's processing flag and then advance. Each subclass
 * supplies its key gesture and its target ShouldProcess value, and this class toggles that value
 * on the primary selected item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using PostSharp.Patterns.Contracts;

using BaseCommand = Solvanex.UI.Commands.BaseCommand;
namespace LandeZa.OpticsPro.UI.Commands.ImageCommands
{
    public abstract class PickAndRejectAndGoToNextImageCommand : BaseCommand
    {
        /// <summary>
        /// The value this command applies. Applying it to an item that already has it switches the
        /// item back to Maybe.
        /// </summary>
        readonly ShouldProcess shouldProcess;
        readonly IDopSelectionManager selectionManager;
        readonly IBaseCommand nextImageCommand;
        readonly Properties.Settings settings;

        protected PickAndRejectAndGoToNextImageCommand(IEnumerable<Tuple<Key, ModifierKeys>> gestures, 
            ShouldProcess shouldProcess, [NotNull] IDopSelectionManager selectionManager, 
            [NotNull] IBaseCommand nextImageCommand, Properties.Settings settings)
            : base(gestures)
        {
            this.shouldProcess = shouldProcess;
            this.selectionManager = selectionManager;
            this.nextImageCommand = nextImageCommand;
            this.settings = settings;
        }

        /// <summary>
        /// The item is captured before advancing, so the flag is set on the image that was
        /// selected, not on the next one. With target Yes, a current Yes becomes Maybe and a
        /// current No becomes Yes.
        /// </summary>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IDopInputItem dopInputItem = selectionManager.PrimarySelectedItem as IDopInputItem;

            if (dopInputItem != null)
            {
                nextImageCommand.Execute(e.Parameter);

                dopInputItem.ShouldProcess = dopInputItem.ShouldProcess == shouldProcess ? ShouldProcess.Maybe : shouldProcess;
            }
        }

        /// <summary>
        /// False when the thumbnail preference is AlwaysOff, when there is no primary selected
        /// IDopInputItem, or when that item's CanProcess is false.
        /// </summary>
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            IDopInputItem dopInputItem = selectionManager.PrimarySelectedItem as IDopInputItem;

            e.CanExecute = settings.PrefsShowThumbnailYNP!=(int)LandeZa.OpticsPro.Interfaces.Preferences.PrefsShowThumbnail.AlwaysOff && dopInputItem != null && dopInputItem.CanProcess;
        }
    }
}
