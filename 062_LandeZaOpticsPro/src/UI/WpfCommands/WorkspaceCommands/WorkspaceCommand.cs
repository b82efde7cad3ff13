using System;
using System.Collections.Generic;
using System.Windows.Input;

using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.WpfCommands.WorkspaceCommands 
{
    /// <summary>
    /// Base for workspace commands; every constructor forwards to BaseCommand, so the gesture
    /// options are the same: none, one key, a key with modifiers, or a list of key and modifier
    /// pairs.
    /// </summary>
    [ExportModuleType]
    public abstract class WorkspaceCommand : BaseCommand 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceCommand" /> class.
        /// </summary>
        protected WorkspaceCommand() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceCommand" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        protected WorkspaceCommand( Key key ) : base( key ) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceCommand" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="modifiers">The modifiers.</param>
        protected WorkspaceCommand( Key key, ModifierKeys modifiers ) : base( key, modifiers ) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceCommand" /> class.
        /// </summary>
        /// <param name="gestures">The key gestures.</param>
        protected WorkspaceCommand( IEnumerable<Tuple<Key, ModifierKeys>> gestures ) : base( gestures ) { }
    }
}
