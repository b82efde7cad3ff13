using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Model;
using System;

namespace Solvanex.Correction.Dust.Interfaces
{
    /// <summary>
    /// Interface for dust preferences controller.
    /// </summary>
    [ExportModuleType]
    [NotifyPropertyChanged]
    public interface IDustPreferencesController : ISharedModule
    {
        /// <summary>
        /// Event raised when path visibility changes.
        /// </summary>
        event Action ShowPathsChanged;

        /// <summary>
        /// Event raised when temporary path visibility changes. 
        /// </summary>
        event Action TemporarilyShowPathsChanged;

        /// <summary>
        /// Event raised when path diameter changes.
        /// </summary>
        event Action PathDiameterChanged;

        /// <summary>
        /// Path visibility.
        /// </summary>
        bool ShowPaths { get; set; }

        /// <summary>
        /// Indicates if the paths should be temporarily visible.
        /// </summary>
        bool TemporarilyShowPaths { get; set; }

        /// <summary>
        /// Diameter of paths.
        /// </summary>
        int PathDiameter { get; set; }

        /// <summary>
        /// Gets the minimum path diameter.
        /// </summary>
        int MinimumPathDiameter { get; }

        /// <summary>
        /// Gets the maximum path diameter.
        /// </summary>
        int MaximumPathDiameter { get; }

        /// <summary>
        /// Save the preferences.
        /// </summary>
        void SavePreferences();
    }
}
