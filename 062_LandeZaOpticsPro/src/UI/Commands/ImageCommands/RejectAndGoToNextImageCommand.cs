/*
 * Marks the primary selected image as rejected (ShouldProcess.No) and moves to the next image,
 * bound to Ctrl+Shift+9. Using it again on an image that is already rejected resets that image to
 * Maybe.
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
{    [ExportModuleType("RejectAndGoToNextImageCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RejectAndGoToNextImageCommand : PickAndRejectAndGoToNextImageCommand
    {
        /// <summary>
        /// MEF constructor. It passes the application's default Settings instance.
        /// </summary>
        [ImportingConstructor]
        public RejectAndGoToNextImageCommand(
            [NotNull] IDopSelectionManager selectionManager, 
            [Import("NextImageCommand", typeof(BaseCommand))][NotNull] IBaseCommand nextImageCommand)
            : this(selectionManager, nextImageCommand, Settings.Default)
        {
        }

        /// <summary>
        /// Takes Settings as a parameter so a different instance can be supplied. It passes the one
        /// gesture and the No flag to the shared base.
        /// </summary>
        internal RejectAndGoToNextImageCommand([NotNull] IDopSelectionManager selectionManager, 
            [Import("NextImageCommand", typeof(BaseCommand))][NotNull] IBaseCommand nextImageCommand, [NotNull] Settings settings)
            : base(new[] {new Tuple<Key, ModifierKeys>(Key.D9, ModifierKeys.Control|ModifierKeys.Shift)}, ShouldProcess.No
        ,selectionManager,nextImageCommand, settings)
        {
        }
    }
}
