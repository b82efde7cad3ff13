using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using LandeZa.OpticsPro.UI.FineTune;
using LandeZa.OpticsPro.UI.FineTune.Palettes;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Controls.DisplayGPU;

using Solvanex.UI.Commands;

using System.ComponentModel.Composition;
using System;
using System.Collections.Generic;

namespace LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands 
{
    /// <summary>
    /// Base for palette commands; constructors only forward the gesture choice (none, a key, a key
    /// with modifiers, or several key and modifier pairs) to BaseCommand.
    /// </summary>
    [ExportModuleType]
    public abstract class PaletteCommand : BaseCommand 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteCommand" /> class.
        /// </summary>
        protected PaletteCommand() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteCommand" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        protected PaletteCommand( Key key ) : base( key ) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteCommand" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="modifiers">The modifiers.</param>
        protected PaletteCommand( Key key, ModifierKeys modifiers ) : base( key, modifiers ) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteCommand" /> class.
        /// </summary>
        /// <param name="gestures">The key gestures.</param>
        protected PaletteCommand( IEnumerable<Tuple<Key, ModifierKeys>> gestures ) : base( gestures ) { }
    }
}
