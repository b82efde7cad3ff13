using System;
using System.Windows;

namespace LandeZa.OpticsPro.Export.OpenWith.Interfaces
{
    /// <summary>
    /// Application compares by FileName alone, lowercased at construction, and takes its hash code
    /// from the same string. Two entries for one path therefore count as one item in sets or as
    /// dictionary keys, and Version and LastUsage play no part.
    /// </summary>
    public interface IApplication : IEquatable<IApplication>
    {
        #region Properties
        /// <summary>
        /// Name to display
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Provides the physical name of the application on the hard drive
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Provides the application icon
        /// </summary>
        System.Windows.Media.Imaging.BitmapSource Icon { get; }

        /// <summary>
        /// Provides the last date the application has been used 
        /// </summary>
        DateTime LastUsage { get; }

        /// <summary>
        /// Provides the important version of the application
        /// </summary>
        Version Version { get; }
        #endregion

        #region Functions
        /// <summary>
        /// Checks is the application is still accessible
        /// It can be used to filter the list of provided application
        /// </summary>
        /// <returns>true if the application is still available</returns>
        bool IsAvailable();

        /// <summary>
        /// Ask the application to set it usage date to EXACTLY when this method
        /// is called. Usage date will be used to evaluate the <see cref="LastUsage"/> value
        /// of an application.
        /// </summary>
        void SetLastUsage();
        #endregion
    }
}
