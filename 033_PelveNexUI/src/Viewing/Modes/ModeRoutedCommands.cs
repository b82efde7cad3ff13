using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace PelveNex.UI.Viewing.Modes
{
	/// <summary>
	/// Custom routed command
	/// </summary>
	public class ModeRoutedCommand : RoutedCommand
	{
		private PreviewMode m_mode;

		/// <summary>
		/// An explicit gesture list wins over the mode's own GestureList. A null mode gets no
		/// gestures.
		/// </summary>
		public ModeRoutedCommand(PreviewMode i_mode, List<InputGesture> i_gestureList)
		{
			m_mode = i_mode;

			if(m_mode == null)
				return;

			if(i_gestureList != null)
				foreach (InputGesture ig in i_gestureList)
					InputGestures.Add(ig);
			else if(m_mode.GestureList != null)
				foreach (InputGesture ig in m_mode.GestureList)
					InputGestures.Add(ig);

		}

		public ModeRoutedCommand(PreviewMode i_mode)
			: this(i_mode, null)
		{
		}

		/// <summary>
		/// Executes the shared ChangePreviewModeRoutedCommand with the mode as parameter. A null
		/// target does nothing.
		/// </summary>
		public void FireCommand(IInputElement i_target)
		{
			if(i_target != null)
				PreviewMode.ChangePreviewModeRoutedCommand.Execute(m_mode, i_target);
		}

		/// <summary>
		/// After this, the command answers no shortcut, and FireCommand passes a null mode.
		/// </summary>
		public void Unref()
		{
			m_mode = null;
			if(InputGestures != null)
				InputGestures.Clear();
		}
	}

	/// <summary>
	/// Custom routed commands
	/// </summary>
	public static class ModeRoutedCommands
	{
		public static ModeRoutedCommand GetModeCommand(PreviewMode i_mode)
		{
			// A null mode throws from Dictionary.ContainsKey. An unregistered mode returns null.
			if (s_dicCommands.ContainsKey(i_mode))
				return s_dicCommands[i_mode];

			return null;
		}

		/// <summary>
		/// Allow to override gesture of the Preview mode
		/// </summary>
		/// <param name="i_mode">the preview mode</param>
		/// <param name="i_gestureList">gestures to use</param>
		public static void RegisterModeCommand(PreviewMode i_mode, List<InputGesture> i_gestureList)
		{
			// unreference the current ModeRoutedCommand if exist and clear it.
			ModeRoutedCommand current = null;
			if(s_dicCommands.ContainsKey(i_mode))
				current = s_dicCommands[i_mode];

			// The new command is stored before the old one is detached. Anyone still holding the
			// old instance loses its gestures.
			ModeRoutedCommand mrc = new ModeRoutedCommand(i_mode, i_gestureList);

			s_dicCommands[i_mode] = mrc;
			if (current != null)
			{
				current.Unref();
				current = null;
			}
		}

		#region Private members

		/// <summary>
		/// Cache for ModeRoutedCommand
		/// </summary>
		private static readonly Dictionary<PreviewMode, ModeRoutedCommand> s_dicCommands = new Dictionary<PreviewMode, ModeRoutedCommand>();

		#endregion
	}
}
