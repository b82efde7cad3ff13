using System;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;

namespace LandeZa.OpticsPro.PluginBase.Import
{
    /// <summary>
    /// Holds a header command's name and command, both fixed once constructed; icon, tool tip and
    /// gestures are not provided and throw when read.
    /// </summary>
    public class HeaderCommandDescriptor :  IHeaderCommandDescriptor
    {
        public HeaderCommandDescriptor(string name, System.Windows.Input.ICommand command)
        {
            // An empty name is rejected like null, and both are reported as ArgumentNullException.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            
            // Assigned only after both checks pass, so an instance never holds a missing name or
            // command.
            this.Name = name;
            this.Command = command;
        }

        #region Implementation of ICommandDescriptor

        public string Name { get; private set; }

        public System.Windows.Input.ICommand Command { get; private set; }

        /// <summary>
        /// A native command takes no parameter.
        /// </summary>
        public object CommandParameter
        {
            get { return null; }
        }

        /// <summary>
        /// Icon can't be supported because the command is a native one.
        /// </summary>
        public System.Windows.Media.ImageSource Icon
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Tool tip can't be supported because the command is a native one.
        /// </summary>
        public string ToolTip
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gesture can't be supported because the command is a native one.
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Windows.Input.InputGesture> Gestures
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
    }
}
