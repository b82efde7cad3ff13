/*
 * Callback type that takes a value and may overwrite a referenced cascading item.
 */
using System;

namespace PelveNex.UI
{
    public delegate void LocatingValueHandler(Object i_objValue, ref IDXOCascadingComboBoxItem io_hit);
}
