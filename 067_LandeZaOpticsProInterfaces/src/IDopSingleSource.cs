namespace LandeZa.OpticsPro.Interfaces
{
	using LandeZa.OpticsPro.Interfaces.Metadata;
	using PelveNex.Uri;

	/// <summary>
	/// Source holding metadata, with Caf matching state: the chosen Caf id, matching ids, database
	/// version and module description. It also has installed, matching and ambiguity flags, and an
	/// event for status changes.
	/// </summary>
	public interface IDopSingleSource : IDopSource, IDopMetadataHolder
	{
		#region Events

		event CafStatusChangedEventHandler CafStatusChanged;

		#endregion

		#region Properties
		string CafId { get; }

		string MatchedDBVersion { get; }

		string[] MatchingCafIds { get; }

		string ModuleDescription { get; }

		bool HasInstalledCaf { get; }

		bool HasMatchingCafs { get; }

		bool HasCafAmbiguity { get; }

		bool IsCafAmbiguityResolved { get; }

		IDopCafAmbiguity CafAmbiguity { get; }

		#endregion
	}
}
