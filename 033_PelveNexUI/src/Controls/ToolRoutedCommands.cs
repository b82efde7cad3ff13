namespace PelveNex.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using PelveNex.UI.UI.Viewing.Tools;
    using PelveNex.UI.Viewing.Tools;
    /**
      * @class ToolRoutedCommands
      * 
      * @brief   Factory for the Commands associated to tools
      */
    public static class ToolRoutedCommands
    {
        /**
      * @property   Dictionary<PreviewTool, ToolRoutedCommand> s_dicCommands
      * 
      * @brief   The dictionary that holds all the commands associated to tools
      */

        private static readonly Dictionary<PreviewTool, ToolRoutedCommand> s_dicCommands = new Dictionary<PreviewTool, ToolRoutedCommand>();

        /**
      * @fn  public static ToolRoutedCommand GetToolCommand(PreviewTool i_tool)
      * 
      * @brief   Gets the tool command.
      * 
      * @param   i_tool  the tool.
      * 
      * @return  the Command targeting this tool.
      */

        public static ToolRoutedCommand GetToolCommand(PreviewTool i_tool)
        {
            // Returns null for a tool never registered.
            if (ToolRoutedCommands.s_dicCommands.ContainsKey(i_tool))
            {
                return ToolRoutedCommands.s_dicCommands[i_tool];
            }

            return null;
        }

        /**
      * @fn  public static void RegisterToolCommand(PreviewTool i_tool, List<InputGesture> i_gestureList, String i_name)
      * 
      * @brief   Registers the tool command given the gesture and the name as tooltips.
      * 
      * @param   i_tool          the tool to register.
      * @param   i_gestureList   the gestures to set in the Wpf Command Shortcut.
      * @param   i_name          The name to set in the Wpf Command Shortcut.
      */

        public static void RegisterToolCommand(PreviewTool i_tool, List<InputGesture> i_gestureList, String i_name)
        {
            // The new command is stored before the old one is released, so a lookup never finds an
            // entry already released. A null key throws ArgumentNullException.
            ToolRoutedCommand old = null;
            if (ToolRoutedCommands.s_dicCommands.ContainsKey(i_tool))
            {
                old = ToolRoutedCommands.s_dicCommands[i_tool];
            }

            ToolRoutedCommand tmpCmd = new ToolRoutedCommand(i_name, i_tool, i_gestureList);
            ToolRoutedCommands.s_dicCommands[i_tool] = tmpCmd;
            if (old != null)
            {
                old.Unref();
                old = null;
            }
        }
    }
}
