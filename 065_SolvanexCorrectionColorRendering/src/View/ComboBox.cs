using System.Windows.Controls;

namespace Solvanex.Correction.ColorRendering.View
{
    /// <summary>
    /// Keeps the bound SelectedItem in step with the source after each selection change.
    /// </summary>
    public class ComboBox : System.Windows.Controls.ComboBox
    {
        /// <summary>
        /// Occurs after <see cref="E:System.Windows.Controls.Primitives.Selector.SelectionChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// The event data for the <see cref="E:System.Windows.Controls.Primitives.Selector.SelectionChanged"/> event.
        /// </param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
	    {
		    base.OnSelectionChanged(e);
		    var bindingExpression = GetBindingExpression(System.Windows.Controls.Primitives.Selector.SelectedItemProperty);
		    if (bindingExpression != null)
		    {
			    // Pulls the source value back into the control, so if the source rejected or
			    // replaced the selection, the combo shows what the source actually holds.
			    bindingExpression.UpdateTarget();
		    }
	    }
    }
}
