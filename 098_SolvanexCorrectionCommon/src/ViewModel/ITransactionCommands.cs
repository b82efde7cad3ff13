namespace Solvanex.Correction.Common.ViewModel
{
	using System.Windows.Input;

	/// <summary>
	/// Contract for view models that edit in steps; the UI binds to these three commands to begin,
	/// end or reset a set of changes.
	/// </summary>
	public interface ITransactionCommands
	{
		/// <summary>
		/// Call Begin Transaction commands
		/// </summary>
		ICommand BeginTransactionCommand
		{
			get;
		}

		/// <summary>
		/// Call an End Transaction commands
		/// </summary>
		ICommand EndTransactionCommand
		{
			get;
		}

		/// <summary>
		/// Call a Reset commands
		/// </summary>
		ICommand ResetCommand
		{
			get;
		}
	}
}
