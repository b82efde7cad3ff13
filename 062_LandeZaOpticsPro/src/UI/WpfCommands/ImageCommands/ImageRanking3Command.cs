/*
 * Binds Rank.Rank3 and two Ctrl shortcuts to the shared ImageRankingCommand base; the class adds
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
    [ExportModuleType("ImageRanking3Command", typeof(BaseCommand))]
    public class ImageRanking3Command : ImageRankingCommand
    {
        /// <summary>
        /// MEF supplies the selection manager, and Ctrl+3 works from both the top-row digit and the
        /// numeric keypad.
        /// </summary>
        [ImportingConstructor]
        public ImageRanking3Command(IDopSelectionManager selectionManager)
            : base(selectionManager, Rank.Rank3, new[] { new Tuple<Key, ModifierKeys>(Key.D3, ModifierKeys.Control), new Tuple<Key, ModifierKeys>(Key.NumPad3, ModifierKeys.Control) })
        {
        }
    }
}
