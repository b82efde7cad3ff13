/*
 * Binds Rank.Rank5 and two Ctrl shortcuts to the shared ImageRankingCommand base; the class adds
 * no members of its own.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;


namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    /// <summary>
    /// Exported under its own name, with BaseCommand as the contract type.
    /// </summary>
    [ExportModuleType("ImageRanking5Command", typeof(BaseCommand))]
    public class ImageRanking5Command : ImageRankingCommand
    {
        /// <summary>
        /// MEF supplies the selection manager, and Ctrl+5 works from both the top-row digit and the
        /// numeric keypad.
        /// </summary>
        [ImportingConstructor]
        public ImageRanking5Command(IDopSelectionManager selectionManager)
            : base(selectionManager, Rank.Rank5, new[] { new Tuple<Key, ModifierKeys>(Key.D5, ModifierKeys.Control), new Tuple<Key, ModifierKeys>(Key.NumPad5, ModifierKeys.Control) })
        {
        }
    }
}
