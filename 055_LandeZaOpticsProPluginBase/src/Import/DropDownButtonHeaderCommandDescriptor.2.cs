using System.Collections.Generic;
using System.Linq;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.PluginBase.Import
{
    /// <summary>
    /// Describes the basic information used to show a button in the import plugins headers.
    /// </summary>
    public class DropDownButtonHeaderCommandDescriptor : IDropDownButtonHeaderCommandDescriptor
    {
        /// <summary>
        /// Constructs a descriptor for a header button.
        /// </summary>
        /// <param name="label">Translated label text.</param>
        /// <param name="menuItems">Collection of menu item descriptors.</param>
        public DropDownButtonHeaderCommandDescriptor([Required] string label, [NotNull] IEnumerable<IHeaderCommandDescriptor> menuItems)
        {
            // Required rejects a null or empty label before it is stored; the setter itself does
            // no such check.
            this.Label = label;
            // The menu items are copied into a list once, so a lazy or later-changed source is
            // read only here and the menu stays fixed after construction.
            this.MenuItems = menuItems.ToList<IHeaderCommandDescriptor>();
        }
        
        /// <summary>
        /// Gets or sets the label of the button.
        /// </summary>
        /// <value>
        /// The label.
        /// </value>
        public string Label { get; set; }
        
        /// <summary>
        /// Collection of menu item descriptors.
        /// </summary>
        public IEnumerable<IHeaderCommandDescriptor> MenuItems { get; private set; }
    }
}
