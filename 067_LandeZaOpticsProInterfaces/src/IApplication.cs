/*
 * Describes an application entry by display name, file name, icon, version and last-usage time. It
 * can check availability, stamp its usage, and compare equal to other IApplication values.
 */
namespace LandeZa.OpticsPro.Interfaces
{
	using System;
	using System.Windows.Media.Imaging;

	public interface IApplication : IEquatable<IApplication>
	{
		#region Properties

		string DisplayName { get; }

		string FileName { get; }

		BitmapSource Icon { get; }

		DateTime LastUsage { get; }

		Version Version { get; }

		#endregion Properties


		#region Public Methods

		bool IsAvailable();

		void SetLastUsage();

		#endregion Public Methods
	}
}
