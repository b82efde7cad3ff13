namespace LandeZa.OpticsPro.Interfaces
{
	using System;

	/// <summary>
	/// One owner of a preview rendered through a ManagedImage.
	/// </summary>
	public interface ICustomizeContextSource
	{
		#region Events

		/// <summary>
		/// Raised when the rotation changes, so the preview can be rerendered.
		/// </summary>
		event Action RotationChanged;

		#endregion Events

		#region Properties

		IDopItem AssociatedItem { get; }

		ICorrectionSettings SourceSettings { get; }

		#endregion Properties
	}
}
