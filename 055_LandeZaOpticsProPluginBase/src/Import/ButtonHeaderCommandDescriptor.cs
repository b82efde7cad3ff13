/*
 * Describes a plain header button for an import plug-in: a name, a WPF command and an optional
 * command parameter, all fixed at construction. Icon, ToolTip and Gestures always return null, so
 * a consumer gets no image, tooltip or shortcut from this descriptor.
 */
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using PostSharp.Patterns.Contracts;
using System.Collections.Generic;
using System.Windows.Input;

namespace LandeZa.OpticsPro.PluginBase.Import
{
    public class ButtonHeaderCommandDescriptor : IHeaderCommandDescriptor
    {
        /// <summary>
        /// The PostSharp contracts reject a missing name and a null command before the body runs.
        /// The parameter may stay null and is passed on unchanged as CommandParameter.
        /// </summary>
        public ButtonHeaderCommandDescriptor([Required] string name, [NotNull] ICommand command, object parameter = null)
        {
            Name = name;
            Command = command;
            CommandParameter = parameter;
        }

        public string Name
        {
            get;
            private set;
        }

        public ICommand Command
        {
            get;
            private set;
        }

        public object CommandParameter
        {
            get;
            private set;
        }


        public System.Windows.Media.ImageSource Icon
        {
            get { return null; }
        }

        public string ToolTip
        {
            get { return null; }
        }

        public IEnumerable<InputGesture> Gestures
        {
            get { return null; }
        }
    }
}
