using System;

namespace PelveNex.UI
{
    /// <summary>
    /// Represent an object that may be shown in a combo-box.
    /// </summary>
    public interface IDXOComboBoxItem
    {
        /// <summary>
        /// Lets an item raise a selection change even when it is already selected.
        /// </summary>
        bool ForceSelectionChanged { get; }
        Object ObjectValue { get; }
        bool IsIn(Object i_objCmp);
    }
}
