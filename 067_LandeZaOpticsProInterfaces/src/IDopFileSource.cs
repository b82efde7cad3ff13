namespace LandeZa.OpticsPro.Interfaces
{
	using LandeZa.OpticsPro.Interfaces.Metadata;
	using PelveNex.Uri;

	/// <summary>
	/// File-backed single source that adds a full path, renaming, and sidecar sync;
	/// overwriteDatabase defaults to false.
	/// </summary>
	public interface IDopFileSource : IDopSingleSource
	{
		#region Properties
		string FullPath { get; }
		#endregion
		#region Methods
		bool ChangeName(string newName);

		void SyncSidecar(bool overwriteDatabase=false);

		#endregion
	}
}
