namespace LandeZa.OpticsPro.Interfaces
{
	using LandeZa.OpticsPro.Interfaces.OutputSettings;
	using System;

	/// <summary>
	/// Item produced from an input item, recording its processing duration and file output format.
	/// </summary>
	public interface IDopOutputItem : IDopItem
	{
		#region Properties

		TimeSpan ProcessingDuration { get; }

		IFileOutputSettings Format { get; }
		IDopInputItem InputItem { get; }

		#endregion Properties
	}
}
