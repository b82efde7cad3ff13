/*
 * Abstract base for widgets that hold a list of preview tools and the controls built for them on
 * each target. BuildUIElement asks the subclass for a control and keeps it. ChangedTool lets the
 * subclass refresh each kept control and raises rollup events on any control whose tool became
 * current. ChangingTool asks every kept control whether a change may happen, and
 * ResetCurrentContext runs the reset command for each tool on a target.
 */
namespace PelveNex.UI.Viewing.Tools
{
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using PelveNex.UI.Viewing;
    using PelveNex.UI.Viewing.Modes;
    using PelveNex.UI.UI.Viewing.Tools;
    using System.Windows.Controls;

    /**
      * @class PreviewToolSelector
      * 
      * @brief   The widget that let the user toggle between a list of tools
      */
    [SuppressMessage("Microsoft.Design", "CA1014:MarkAssembliesWithClsCompliant")]
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Because UIElement is automatically clean in the Dispose in the parent container")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Microsoft code")]
    public abstract class PreviewToolSelector
    {

        /// <summary>
        /// Nothing in this class assigns this field, so UseVectorFastStyle returns true.
        /// </summary>
        private static bool useVectorFastStyle = true;

        protected List<PelveNex.UI.UI.Viewing.Tools.PreviewTool> previewTools = new List<PelveNex.UI.UI.Viewing.Tools.PreviewTool>();

        protected List<IPreviewToolTargetProvider> previewTargets = new List<IPreviewToolTargetProvider>();

        public static bool UseVectorFastStyle
        {
            get { return PreviewToolSelector.useVectorFastStyle; }
        }

        /// <summary>
        /// Returns the live list, so changes made by a caller change the tools this selector
        /// resets.
        /// </summary>
        public List<PelveNex.UI.UI.Viewing.Tools.PreviewTool> ToolsList
        {
            get { return this.previewTools; }
        }

        public IPreviewToolTargetProvider BuildUIElement(IPreviewToolTarget target)
        {
            // With no target, nothing is built or kept.
            if (target == null)
            {
                return null;
            }

            IPreviewToolTargetProvider result = this.MasterBuildUIElement(target);
            // A null result from the subclass is returned but not kept, so ChangedTool never sees
            // it.
            if (result != null)
            {
                this.previewTargets.Add(result);
            }


            return result;
        }

        public void ChangedTool(PelveNex.UI.UI.Viewing.Tools.PreviewTool toolCurrent, IPreviewToolTarget target)
        {
            foreach (IPreviewToolTargetProvider ctrl in this.previewTargets)
            {
                // A true result means this control's tool is now current.
                if (this.InnerChangedTool(ctrl, toolCurrent, target))
                {
                    // Providers that are not WPF controls cannot raise routed events, so they are
                    // only updated.
                    Control c = ctrl as Control;
                    if (c != null)
                    {
                        // The preview event is raised first. The second rollup event is raised on
                        // the same control only if no handler marks the first one handled.
                        RoutedEventArgs e = new RoutedEventArgs(PreviewTool.PreviewRollupDoublonOpenRoutedEvent, c);
                        c.RaiseEvent(e);
                        if (!e.Handled)
                        {
                            RoutedEventArgs e1 = new RoutedEventArgs(PreviewTool.RollupDoublonOpenRoutedEvent, c);
                            c.RaiseEvent(e1);
                        }
                    }
                }
            }
        }

        /**
      * @fn  public bool ChangingTool(PreviewTool toolNew, IPreviewToolTarget target)
      * 
      * @brief   Callback before the change of tool.
      * 
      * @param   toolNew  The tool asking for activation.
      * @param   target   Target for the.
      * 
      * @return  True if the change is passed/assumed.
      */

        public bool ChangingTool(PelveNex.UI.UI.Viewing.Tools.PreviewTool toolNew, IPreviewToolTarget target)
        {
            // All stops at the first control that returns false, so one refusal blocks the change.
            // With no controls kept, the change is allowed.
            return this.previewTargets.All((ctrl) => this.InnerChangingTool(ctrl, toolNew, target));
        }

        /**
      * @fn  public bool RemoveUIElement(IPreviewToolTargetProvider ctrl)
      * 
      * @brief   Remove a UIElement of this class.
      * 
      * @param   ctrl    the element to remove.
      * 
      * @return  true if removed.
      */

        public bool RemoveUIElement(IPreviewToolTargetProvider ctrl)
        {
            // A removed control is no longer reached by ChangedTool or ChangingTool; the result is
            // false when the control was not kept.
            return this.previewTargets.Remove(ctrl);
        }

        public void ResetCurrentContext(IPreviewToolTarget target)
        {
            foreach (PelveNex.UI.UI.Viewing.Tools.PreviewTool tool in previewTools)
            {
                // The reset command runs for each tool, in list order, against the given target.
                PelveNex.UI.UI.Viewing.Tools.PreviewTool.ResetPreviewToolRoutedCommand.Execute(tool, target);
            }
        }

        protected abstract bool InnerChangedTool(IPreviewToolTargetProvider ctrlToolSelector, PelveNex.UI.UI.Viewing.Tools.PreviewTool toolCurrent, IPreviewToolTarget target);

        protected abstract IPreviewToolTargetProvider MasterBuildUIElement(IPreviewToolTarget target);

        /// <summary>
        /// By default, every control allows the change.
        /// </summary>
        protected virtual bool InnerChangingTool(IPreviewToolTargetProvider ctrlModeSelector, PelveNex.UI.UI.Viewing.Tools.PreviewTool toolNew, IPreviewToolTarget target)
        {
            return true;
        }
    }
}
