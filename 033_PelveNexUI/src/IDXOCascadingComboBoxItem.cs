using System;
using System.Collections.Generic;

namespace PelveNex.UI
{
    /// <summary>
    /// An item should be a cascading (combo-box) item if and only if the object it represents is parent of some other objects.
    /// For example :
    /// - lets consider a color that is represented at low level with a "gray value".
    /// - the gray value is set in a list in the combo-box.
    /// - each gray value is the parent of a RGB triplet.
    /// - each RGB triplet value is in the cascading part of the combo-box.
    /// </summary>
    public interface IDXOCascadingComboBoxItem : IDXOComboBoxItem
    {
        /// <summary>
        /// Items shown in the cascading part of the combo box under this item.
        /// </summary>
        List<Object> Children { get; }
        IDXOCascadingComboBoxItem Default { get; }
        bool HasChildren { get; }
        IDXOCascadingComboBoxItem Parent { get; }
        /// <summary>
        /// Returns the child item that matches the given value.
        /// </summary>
        IDXOCascadingComboBoxItem FindChild(Object i_objValue);
        /// <summary>
        /// Maps the selection held by the given container to an item of this hierarchy.
        /// </summary>
        IDXOCascadingComboBoxItem TranslateSelected(LANDEZACascadingCombo io_cbxContainer);

    }
}
