/*
 * Resets the primary selected image to ShouldProcess.Maybe and moves to the next image, bound to
 * Ctrl+Shift+8. The flag ends as Maybe in every case: Yes or No becomes Maybe, and Maybe toggles
 * back to Maybe.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using PelveNex.Extensibility.Attributes;

using LandeZa.OpticsPro.Properties;
using PostSharp.Patterns.Contracts;

using BaseCommand = Solvanex.UI.Commands.BaseCommand;
namespace LandeZa.OpticsPro.UI.Commands.ImageCommands
{    [ExportModuleType("UnflagAndGoToNextImageCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UnflagAndGoToNextImageCommand : PickAndRejectAndGoToNextImageCommand
    {
        /// <summary>
        /// MEF constructor. It passes the application's default Settings instance.
        /// </summary>
        [ImportingConstructor]
        public UnflagAndGoToNextImageCommand(
            [NotNull] IDopSelectionManager selectionManager, 
            [Import("NextImageCommand", typeof(BaseCommand))][NotNull] IBaseCommand nextImageCommand)
            : this(selectionManager, nextImageCommand, Settings.Default)
        {
        }

        /// <summary>
        /// Takes Settings as a parameter so a different instance can be supplied. It passes the one
        /// gesture and the Maybe flag to the shared base.
        /// </summary>
        internal UnflagAndGoToNextImageCommand([NotNull] IDopSelectionManager selectionManager, 
                [Import("NextImageCommand", typeof(BaseCommand))][NotNull] IBaseCommand nextImageCommand, Settings settings)
            : base(new[] {new Tuple<Key, ModifierKeys>(Key.D8, ModifierKeys.Control|ModifierKeys.Shift)}, ShouldProcess.Maybe
        ,selectionManager,nextImageCommand, settings)
        {
        }
    }
}
