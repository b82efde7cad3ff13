/*
 * Marks the primary selected image as picked (ShouldProcess.Yes) and moves to the next image,
 * bound to Ctrl+Shift+7. Using it again on an image that is already picked resets that image to
 * Maybe.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using PostSharp.Patterns.Contracts;

using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility.Attributes;
using BaseCommand = Solvanex.UI.Commands.BaseCommand;

namespace LandeZa.OpticsPro.UI.Commands.ImageCommands
{    [ExportModuleType("PickAndGoToNextImageCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PickAndGoToNextImageCommand : PickAndRejectAndGoToNextImageCommand
    {
        /// <summary>
        /// MEF constructor. It passes the application's default Settings instance.
        /// </summary>
        [ImportingConstructor]
        public PickAndGoToNextImageCommand(IDopSelectionManager selectionManager, [Import("NextImageCommand", typeof(BaseCommand))] IBaseCommand nextImageCommand)
            : this(selectionManager, nextImageCommand, Settings.Default)
        {
        }

        /// <summary>
        /// Takes Settings as a parameter so a different instance can be supplied. It passes the one
        /// gesture and the Yes flag to the shared base.
        /// </summary>
        internal PickAndGoToNextImageCommand(

            [NotNull] IDopSelectionManager selectionManager, 

            [Import("NextImageCommand", typeof(BaseCommand))][NotNull]IBaseCommand nextImageCommand, [NotNull] Settings settings)
            : base(new[] {new Tuple<Key, ModifierKeys>(Key.D7, ModifierKeys.Control|ModifierKeys.Shift)}, ShouldProcess.Yes
        ,selectionManager,nextImageCommand, settings)
        {
        }
    }
}
