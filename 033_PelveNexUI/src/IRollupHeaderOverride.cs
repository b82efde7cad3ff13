using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PelveNex.UI
{
    /// <summary>
    /// Overrides the header of a rollup
    /// </summary>
    public interface IRollupHeaderOverride
    {
        /// <summary>
        /// Gets the activation button
        /// </summary>
        /// <param name="i_panel">The header panel</param>
        /// <returns>The activation button</returns>
        ToggleButton GetActivate(DockPanel i_panel);

        /// <summary>
        /// Sets the header
        /// </summary>
        /// <param name="i_exp">The expander</param>
        /// <returns>Whether the header has been set</returns>
        bool SetHeader(Expander i_exp);
    }
}
