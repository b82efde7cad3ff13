using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Services;
using PostSharp.Patterns.Diagnostics;
using PostSharp.Patterns.Utilities;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// CacheServiceViewModel <see cref="ICacheServiceViewModel"/>.
    /// </summary>
    public interface ICacheServiceViewModel : IPreferencesViewModel
    {
        /// <summary>
        /// Gets CacheMinSize <see cref="ICacheServiceViewModel#CacheMinSize"/>.
        /// </summary>
        /// <value>
        /// The cache min size.
        /// </value>
        int CacheMinSize { get; }

        /// <summary>
        /// Gets CacheMaxSize <see cref="ICacheServiceViewModel#CacheMinSize"/>.
        /// </summary>
        /// <value>
        /// The cache max size.
        /// </value>
        int CacheMaxSize { get; }

        /// <summary>
        /// Gets CacheDefaultSize <see cref="ICacheServiceViewModel#CacheMinSize"/>.
        /// </summary>
        /// <value>
        /// The default cache size.
        /// </value>
        int CacheDefaultSize { get; }

        /// <summary>
        /// Gets or sets location path where cache file is stored.
        /// </summary>
        /// <value>The path to the file.</value>
        string CacheLocationPath { get; set; }

        /// <summary>
        /// Gets or sets the Cache size.
        /// </summary>
        /// <value>
        /// The cache size.
        /// </value>
        int CacheSize { get; set; }

        /// <summary>
        /// Gets the size in bytefor the Cache current file <see cref="ICacheServiceViewModel#CurrentCacheSize"/>.
        /// </summary>
        /// <value>
        /// The current size of the cache.
        /// </value>
        ulong CurrentCacheSize { get; }

        /// <summary>
        /// Gets the size in octo for the Cache current file <see cref="ICacheServiceViewModel#CurrentCacheSizeMB"/>.
        /// </summary>
        /// <value>
        /// The current size of the cache MB.
        /// </value>
        ulong CurrentCacheSizeMB { get; }

        /// <summary>
        /// Gets Command to flush cache's content.
        /// </summary>
        /// <value>
        /// The clear command.
        /// </value>
        ICommand ClearCommand { get; }

        /// <summary>
        /// Empties cache's content.
        /// </summary>
        void Clear();
    }
}
