/*
 * Describes one preview mode and builds a SimpleModeSelector for each target it is shown on. The
 * constructor only stores the mode, icon, text and tooltip. Each call through the base
 * BuildUIElement turns them into a new control, which the base class keeps in its list. When the
 * current mode changes, the base ChangedMode calls InnerChangedMode for each kept control, and
 * this class sets that toggle's checked state from the new mode.
 */
namespace PelveNex.UI.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using PelveNex.UI.Viewing.Modes;
    using PelveNex.UI.UI.Viewing.Modes;
    using System.Windows.Controls;

    /**
    * @class   SimplePreviewModeToggler
    * 
    * @brief   The widget that let the user toggle between preview modes
    */
    [SuppressMessage("Microsoft.Design", "CA1014:MarkAssembliesWithClsCompliant")]
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Microsoft code")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="The Widgets.DLL and the LandeZaLibrary.DLL use this class, so no problems")]
    public class SimplePreviewModeToggler : PreviewModeSelector
    {
        protected ImageSource m_bmpSource;

        protected PreviewMode m_mode;

        protected string m_strContent;

        protected string m_strToolTip;

        public SimplePreviewModeToggler(PreviewMode i_mode, ImageSource i_bmp, string i_strContent, string i_strTooltip)
        {
            this.m_mode = i_mode;
            this.m_bmpSource = i_bmp;
            this.m_strContent = i_strContent;
            this.m_strToolTip = i_strTooltip;
        }

        protected override void InnerChangedMode(Control i_ctrlModeSelector, PreviewMode i_modeCurrent, IPreviewModeTarget i_target)
        {
            // Controls of any other type are skipped without change, since only SimpleModeSelector
            // offers UpdateToggle.
            SimpleModeSelector ctrl = i_ctrlModeSelector as SimpleModeSelector;
            if (ctrl == null)
            {
                return;
            }

            ctrl.UpdateToggle(i_modeCurrent);
        }

        protected override Control MasterBuildUIElement(IPreviewModeTarget target)
        {
            // Each target gets its own control, and all of them share this one mode object, so
            // they all compare against the same mode.
            var result = new SimpleModeSelector(
                                                target,
                                                this.m_mode,
                                                this.m_bmpSource,
                                                this.m_strContent,
                                                this.m_strToolTip);
            return result;
        }
    }
}
