/*
 * Describes a drop-down header button that carries child command descriptors in place of a command
 * of its own. Command and CommandParameter stay null, and Icon, ToolTip and Gestures always return
 * null.
 */
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using PostSharp.Patterns.Contracts;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace LandeZa.OpticsPro.PluginBase.Import
{
    public class DropDownButtonHeaderCommandDescriptor : IDropDownHeaderCommandDescriptor
    {
        public DropDownButtonHeaderCommandDescriptor([Required] string name, [NotNull] IEnumerable<IHeaderCommandDescriptor> dropDownItems)
        {
            Name = name;
            // Command and parameter are left null, so anything this header offers comes only from
            // Items.
            Command = null; 
            CommandParameter = null;
            // ToList enumerates the sequence once, here. A lazy query therefore runs at
            // construction, and later changes to the source sequence are not seen in Items.
            Items = dropDownItems.ToList();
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

        public IEnumerable<IHeaderCommandDescriptor> Items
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
