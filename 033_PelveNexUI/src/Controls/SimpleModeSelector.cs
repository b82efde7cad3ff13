/*
 * A toggle control that represents one preview mode for one target and shows checked when that
 * mode is current. Init stores the mode and target, builds the markup, and binds the toggle to the
 * shared mode-change routed command, with the mode as parameter and the target as command target.
 * It also writes the icon and tooltip into the mode object itself, so every holder of that mode
 * object sees them. UpdateToggle works out the checked state either by asking the target for its
 * current mode or from a mode passed in by the owning toggler.
 */
namespace PelveNex.UI.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Media;
    using PelveNex.UI.Viewing.Modes;
    using System.Windows.Controls;

    [SuppressMessage("Microsoft.Design", "CA1014:MarkAssembliesWithClsCompliant")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Microsoft code")]
    [SuppressMessage("Microsoft.Performance", "CA1818:DoNotConcatenateStringsInsideLoops")]
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="The Widgets.DLL and the LandeZaLibrary.DLL use this class, so no problems")]
    public partial class SimpleModeSelector : System.Windows.Controls.UserControl
    {

        /// <summary>
        /// The mode this toggle stands for; it is compared with the current mode to decide the
        /// checked state.
        /// </summary>
        protected PreviewMode m_mode;

        protected IPreviewModeTarget m_target;

        public SimpleModeSelector(IPreviewModeTarget i_target, PreviewMode i_mode, ImageSource i_img, string i_strText, string i_strTooltip)
        {
            this.Init(i_target, i_mode, i_img, i_strText, i_strTooltip);
        }

        public SimpleModeSelector(IPreviewModeTarget i_target, PreviewMode i_mode, string i_strText, string i_strTooltip)
        {
            this.Init(i_target, i_mode, null, i_strText, i_strTooltip);
        }

        public SimpleModeSelector(IPreviewModeTarget i_target, PreviewMode i_mode, ImageSource i_img, string i_strTooltip)
        {
            this.Init(i_target, i_mode, i_img, null, i_strTooltip);
        }

        public void UpdateToggle()
        {
            // Without a target there is nothing to ask, so the checked state is left as it was.
            if (this.m_target != null)
            {
                var bResult = (this.m_target.CurrentMode == m_mode);
                this.Toggle.IsChecked = bResult;
            }
        }

        /// <summary>
        /// Used when the caller already knows the current mode, so the target is not queried.
        /// </summary>
        public void UpdateToggle(PreviewMode i_mode)
        {
            var bResult = (i_mode == m_mode);
            this.Toggle.IsChecked = bResult;
        }

        protected void Init(IPreviewModeTarget i_target, PreviewMode i_mode, ImageSource i_img, string i_strText, string i_strTooltip)
        {
            this.m_mode = i_mode;
            this.m_target = i_target;
            // Must run before any use of Toggle, which the markup creates.
            this.InitializeComponent();

            // The mode object is changed here, not copied: its released image and its label follow
            // this control's icon and tooltip.
            if (i_img != null)
            {
                this.Toggle.IconSource = i_img;
                m_mode.SetImage(PreviewModeImage.ImageReleased, this.Toggle.IconSource);
            }

            if (i_strTooltip != null)
            {
                this.Toggle.ToolTip = i_strTooltip;
                m_mode.Label = this.Toggle.ToolTip.ToString();
            }
            
            this.Toggle.Command = PreviewMode.ChangePreviewModeRoutedCommand;
            this.Toggle.CommandParameter = m_mode;
            this.Toggle.CommandTarget = m_target;
        }

        private void Toggle_Click(object sender, RoutedEventArgs e)
        {
            this.UpdateToggle();
        }
    }
}
