namespace Solvanex.Export
{
	#region Using directives.
	using System;
	using System.ComponentModel.Composition;
	using System.Windows.Input;

	using Solvanex.UI.Commands;
	#endregion

	/// <summary>
	/// The routed export command.
	/// </summary>
	[PartNotDiscoverable]
	public class RoutedExportCommand : BaseCommand
	{
		/// <summary>
		/// Command Type.
		/// </summary>
		private readonly ICommand command;

		/// <summary>
		/// Initializes a new instance of the <see cref="RoutedExportCommand"/> class.
		/// </summary>
		/// <param name="command">
		/// The command.
		/// </param>
		/// <param name="gestures">
		/// The gestures. 
		/// </param>
		/// <exception cref="System.ArgumentNullException"> If the command is null.</exception>
		public RoutedExportCommand(ICommand command, InputGestureCollection gestures)
			: base(gestures)
		{
			// A null command is rejected here so the routed handlers never have to check for it.
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			this.command = command;
		}

		/// <summary>
		/// The _route can execute.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
		{
			// The shortcut is enabled only while the wrapped command accepts the same parameter
			// the gesture carries, so it stays in step with the action's own rules.
			e.CanExecute = this.command.CanExecute(e.Parameter);
		}

		/// <summary>
		/// The executed routed event.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
		{
			// The parameter is passed through unchanged, so the wrapped command sees exactly what
			// the shortcut supplied.
			this.command.Execute(e.Parameter);
		}
	}
}
