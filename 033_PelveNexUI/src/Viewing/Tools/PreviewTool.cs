/*
 * Defines parameter objects and a routed command for changing the preview tool.
 * ChangeToolParameters and RevertToolToDefaultParameters carry a tool with an optional mode and
 * context. ToolRoutedCommand ties one tool to a set of input gestures. When fired, it executes the
 * shared PreviewTool.ChangeToolCommand with that tool as the parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using PelveNex.UI.Viewing.Modes;
using PelveNex.UI.UI.Viewing.Tools;

namespace PelveNex.UI.Viewing.Tools
{
	public class ChangeToolParameters
	{
	    public ChangeToolParameters(PreviewTool tool, PreviewMode mode, PreviewToolContext context)
		{
		    Tool = tool;
		    Mode = mode;
			Context = context;
		}

		/// <summary>
		/// Mode and context are left null.
		/// </summary>
		public ChangeToolParameters(PreviewTool tool) : this(tool, null, null)
		{
		}

		public PreviewToolContext Context
		{
			get;
		    private set;
		}

		public bool ContextPreserved
		{
			get;
		    private set;
		}

		public PreviewMode Mode
		{
			get;
		    private set;
		}

		public PreviewTool Tool
		{
			get;
		    private set;
		}
	}

	public class RevertToolToDefaultParameters
	{
		public RevertToolToDefaultParameters(PreviewTool tool, PreviewToolContext context)
		{
		    Tool = tool;
			Context = context;
		}

		public PreviewToolContext Context
		{
			get;
		    private set;
		}

		public PreviewTool Tool
		{
			get;
		    private set;
		}
	}

	/// <summary>
	/// Custom routed command
	/// </summary>
	public class ToolRoutedCommand : RoutedCommand
	{
		PreviewTool tool;

        /// <summary>
        /// The name is passed to RoutedCommand with this class as the owner type.
        /// </summary>
        public ToolRoutedCommand(string name, PreviewTool tool, IEnumerable<InputGesture> gestureList)
            : base(name, typeof(ToolRoutedCommand))
		{
		    this.tool = tool;

            // A null gesture list gives a command with no keyboard or mouse shortcuts.
            if(gestureList != null)
			foreach (InputGesture ig in gestureList)
				InputGestures.Add(ig);
		}

        public ToolRoutedCommand(string name, PreviewTool tool)
            : this(name, tool, null)
		{
		}

		public void FireCommand(IInputElement target)
		{
            // A null target is ignored. Otherwise the shared command is routed from the target,
            // carrying this command's tool.
            if(target != null)
			PreviewTool.ChangeToolCommand.Execute(tool, target);
		}

		/// <summary>
		/// After Unref, the gestures are gone, and FireCommand would pass a null tool.
		/// </summary>
		public void Unref()
		{
            tool = null;
			if (InputGestures != null)
                InputGestures.Clear();
		}
	}
}
