using System;
using System.Collections.Generic;
using System.Windows.Input;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.Activation.Commands
{
    /// <summary>
    /// Base command for all commands in <see cref="LandeZa.OpticsPro.Activation"/> application, all concrete commands must derives from this one that handles
    /// extensibility
    /// </summary>
    [ExportModuleType]
    public abstract class ActivationCommand : BaseCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationCommand"/> class.
        /// </summary>
        protected ActivationCommand()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationCommand"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        protected ActivationCommand(Key key)
            : base(key)
        {
        }

        /// <summary>
        /// Creates the command bound to a single key combined with modifier keys.
        /// </summary>
        protected ActivationCommand(Key key, ModifierKeys modifiers)
            : base(key, modifiers)
        {
        }

        /// <summary>
        /// Creates the command bound to several key and modifier gestures.
        /// </summary>
        protected ActivationCommand(IEnumerable<Tuple<Key, ModifierKeys>> gestures)
            : base(gestures)
        { }
    }
}
