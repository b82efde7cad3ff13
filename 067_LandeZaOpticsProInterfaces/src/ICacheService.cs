namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;
	using PelveNex.LocalizationHelpers;
	using System.ComponentModel;

	/// <summary>
	/// Cache settings raise PropertyChanged so that bound UI can refresh.
	/// </summary>
	[ExportModuleType]
	public interface ICacheService : IService, INotifyPropertyChanged
	{
		#region Properties

		/// <summary>
		/// Where the cache lives on disk; settable from preferences.
		/// </summary>
		string CacheLocationPath { get; set; }


		/// <summary>
		/// Gets the current cache size in bytes.
		/// </summary>
		ulong CurrentCacheSize { get; }

		/// <summary>
		/// Gets or sets the cache size.
		/// </summary>
		ulong CacheSize { get; set; }

		/// <summary>
		/// Gets the minimum cache size in bytes.
		/// </summary>
		ulong CacheMinSize { get; }

		/// <summary>
		/// Gets the maximum cache size in bytes.
		/// </summary>
		ulong CacheMaxSize { get; }

		/// <summary>
		/// Gets the default cache size in bytes.
		/// </summary>
		ulong CacheDefaultSize { get; }

		/// <summary>
		/// Gets the size in bytes of the cache folder on disk at the physical level.
		/// </summary>
		ulong PersistentCacheSize { get; }

		/// <summary>
		/// Gets the size of a page in persistent cache.
		/// </summary>
		ulong PersistentCachePageSize { get; }

		/// <summary>
		/// Gets the size in bytes of the in-memory cache.
		/// </summary>
		ulong MemoryCacheSize { get; }

		/// <summary>
		/// Gets the size of a page in memory cache.
		/// </summary>
		ulong MemoryCachePageSize { get; }

		#endregion Properties


		#region Public Methods

		/// <summary>
		/// Empties the cache contents; the configured size stays as it is.
		/// </summary>
		void Clear();

		/// <summary>
		/// Writes the location and size settings so they survive a restart.
		/// </summary>
		void SaveSettings();

		#endregion Public Methods
	}
}
