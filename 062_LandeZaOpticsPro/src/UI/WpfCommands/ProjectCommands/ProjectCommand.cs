using System;

using System.Collections.Generic;
using System.Windows.Input;

using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

using Solvanex.UI.Commands;

using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.Commands;
using LandeZa.OpticsPro.Export;

namespace LandeZa.OpticsPro.UI.WpfCommands.ProjectCommands
{
    /// <summary>
    /// Base for project commands that act on the current selection; the constructors only pass
    /// gesture options through to BaseCommand, either no gesture, a single key, a key with
    /// modifiers, or several pairs.
    /// </summary>
    [ExportModuleType]
    public abstract class ProjectCommand : BaseCommand 
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectCommand" /> class.
        /// </summary>
        protected ProjectCommand() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectCommand" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        protected ProjectCommand( Key key ) : base( key ) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectCommand" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="modifiers">The modifiers.</param>
        protected ProjectCommand( Key key, ModifierKeys modifiers ) : base( key, modifiers ) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectCommand" /> class.
        /// </summary>
        /// <param name="gestures">The key gestures.</param>
        protected ProjectCommand( IEnumerable<Tuple<Key, ModifierKeys>> gestures ) : base( gestures ) { }
    }
}
