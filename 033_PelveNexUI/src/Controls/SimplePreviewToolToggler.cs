/*
 * Describes one preview tool with its icon, text, tooltip and input gestures, and builds a
 * SimpleToolSelector for each target. The constructor puts the tool into the base tool list and
 * registers the tool's routed command with the gestures and tooltip. The base ChangedTool calls
 * InnerChangedTool for each built control. The return value tells the base whether that control's
 * tool became current, which decides whether the rollup events are raised on it.
 */
using System;
using System.Collections.Generic;
namespace PelveNex.UI.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Input;
    using System.Windows.Media;
    using PelveNex.UI.UI.Viewing.Tools;
    using PelveNex.UI.Viewing.Tools;
    using System.Windows.Controls;
    /**
      * @class   SimplePreviewToolToggler
      * 
      * @brief   The widget that let the user toggle between Preview Tools
      */
    [SuppressMessage("Microsoft.Design", "CA1014:MarkAssembliesWithClsCompliant")]
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Because UIElement is automatically clean in the Dispose in the parent container")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Microsoft code")]
    [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Microsoft code", Scope = "type", Target = "PelveNex.UI.Control.PreviewToolSelectorToggler")]
    public class SimplePreviewToolToggler : PreviewToolSelector
    {
        protected ImageSource m_bmpSource;

        protected List<InputGesture> m_gestureList;

        protected String m_strContent;

        protected String m_strToolTip;

        public SimplePreviewToolToggler(PelveNex.UI.UI.Viewing.Tools.PreviewTool i_tool,
                                        List<InputGesture> i_list,
                                        ImageSource i_bmp,
                                        String i_strContent,
                                        String i_strTooltip)
        {
            // The tool becomes element 0 of the base list, which the Tool property reads back.
            this.previewTools.Add(i_tool);
            this.m_bmpSource = i_bmp;
            this.m_strContent = i_strContent;
            this.m_strToolTip = i_strTooltip;
            this.m_gestureList = i_list;

            // Registering again for the same tool replaces the stored command and releases the
            // earlier one, so the last toggler built for a tool owns that tool's command.
            ToolRoutedCommands.RegisterToolCommand(i_tool, i_list, i_strTooltip);
        }

        public List<InputGesture> GestureList
        {
            get { return this.m_gestureList; }
        }

        public PreviewTool Tool
        {
            get { return this.previewTools[0]; }
        }

        public String ToolTip
        {
            get { return this.m_strToolTip; }
        }

        protected override bool InnerChangedTool(IPreviewToolTargetProvider i_ctrlToolSelector, PreviewTool i_toolCurrent, IPreviewToolTarget i_target)
        {
            SimpleToolSelector ctrl = i_ctrlToolSelector as SimpleToolSelector;
            if (ctrl == null)
            {
                // A provider that is not a SimpleToolSelector is left untouched and counts as not
                // current.
                return false;
            }

            var tool = this.Tool;

            bool bResult = false;
            // Example: with current tool B, the control for tool A is unchecked and returns false,
            // while the control for B is checked and returns true, so only B's control gets the
            // rollup events.
            if (i_toolCurrent == tool)
            {
                bResult = true;
            }

            ctrl.Toggle.IsChecked = bResult;
            return bResult;
        }

        protected override IPreviewToolTargetProvider MasterBuildUIElement(IPreviewToolTarget target)
        {
            return new SimpleToolSelector(target, this.Tool, this.m_bmpSource, this.m_strContent, this.m_strToolTip);
        }
    }
}
