namespace LandeZa.OpticsPro.Interfaces
{
	/// <summary>
	/// Untyped payload returned by IDropCommandData.ToDropData.
	/// </summary>
	public interface IDropData
	{
		#region Properties

		object Data { get; }

		#endregion Properties
	}
}
