/*
 * A toggle control for one preview tool on one target. The constructor binds the toggle to the
 * shared change-tool command, with the tool as parameter and the target as command target. It then
 * subscribes to the selection manager, so the control is enabled only while a primary item is
 * selected. The Target setter re-points the command target, and UpdateToggle sets the checked
 * state from the target's current tool or from a tool passed in.
 */
namespace PelveNex.UI.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    using PelveNex.UI.Viewing.Tools;
    using PelveNex.UI.UI.Viewing.Tools;
    using PelveNex.Extensibility;
    using System.Windows.Controls;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Helpers;
    using System.Windows.Threading;

    [SuppressMessage("Microsoft.Design", "CA1014:MarkAssembliesWithClsCompliant")]
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Microsoft code")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="The Widgets.DLL and the LandeZaLibrary.DLL use this class, so no problems")]
    public partial class SimpleToolSelector : System.Windows.Controls.UserControl, IPreviewToolTargetProvider
    {
        protected IPreviewToolTarget m_target;

        protected PreviewTool m_tool;

        public SimpleToolSelector(IPreviewToolTarget i_target,
                                  PreviewTool i_tool,
                                  ImageSource i_bmpUp,
                                  string i_strText,
                                  string i_strTooltip)
        {
            this.m_tool = i_tool;
            this.m_target = i_target;

            // Must run before any use of Toggle, which the markup creates.
            this.InitializeComponent();

            if (i_bmpUp != null)
            {
                Toggle.IconSource = i_bmpUp;
            }

            // An empty tooltip is skipped just like a null one, so an empty tooltip is never set.
            if (!string.IsNullOrEmpty(i_strTooltip))
            {
                Toggle.ToolTip = i_strTooltip;
            }

            Toggle.Command = PreviewTool.ChangeToolCommand;
            Toggle.CommandParameter = m_tool;
            Toggle.CommandTarget = m_target;

            // The selection manager comes from the service locator. The initial enabled state is
            // read now because the event only reports later changes.
            IDopSelectionManager selectionManager = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopSelectionManager>(null);
            selectionManager.PrimarySelectedItemChanged += SelectionManagerPrimarySelectedItemChanged;
            IsEnabled = selectionManager.PrimarySelectedItem != null;
        }

        public IPreviewToolTarget Target
        {
            get
            {
                return m_target;
            }

            // Changing the target without re-pointing the command target would leave the toggle
            // sending its command to the old target.
            set
            {
                this.m_target = value;
                Toggle.CommandTarget = this.m_target;
            }
        }

        public void UpdateToggle()
        {
            if (this.m_target != null)
            {
                this.UpdateToggle(this.m_target.CurrentTool);
            }
        }

        public void UpdateToggle(PreviewTool i_tool)
        {
            // A null current tool matches a selector whose own tool is null, so such a selector
            // shows checked when no tool is active.
            if (m_tool == null && i_tool == null)
            {
                Toggle.IsChecked = true;
            }
            else
            {
                bool bResult = (i_tool == m_tool);
                Toggle.IsChecked = bResult;
            }
        }

        private void ToggleClick(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateToggle();
        }

        private void SelectionManagerPrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
        {
            // The enabled state is queued through the dispatcher rather than set directly in the
            // handler, and it uses the new primary item carried by the event.
            PelveNex.Helpers.DispatcherHelper.Instance.DispatchAsync(new System.Action(() => IsEnabled = args.NewPrimarySelectedItem != null), DispatcherPriority.Normal);
        }
    }
}
