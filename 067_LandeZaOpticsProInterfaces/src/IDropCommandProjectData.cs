namespace LandeZa.OpticsPro.Interfaces
{
	/// <summary>
	/// Drop data that also carries a default name string.
	/// </summary>
	public interface IDropCommandProjectData : IDropCommandData
	{
		#region Properties

		string DefaultName { get; }

		#endregion Properties
	}
}
