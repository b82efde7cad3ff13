namespace LandeZa.OpticsPro.Interfaces
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;
	using PelveNex.Interfaces;

	/// <summary>
	/// Exported service for drive volumes. It looks up volume Guids and drive letters, replaces
	/// volume names in paths with serials, validates file sources and folders, classifies drives as
	/// removable or network, and can be suspended.
	/// </summary>
	[ExportModuleType]
	public interface IDopVolumeService : IService
	{
		ConcurrentDictionary<string, IList<string>> VolumeCacheForOldIds { get; }

		Guid? GetVolumeGuid(string volumeName);

		string ReplaceVolumeWithSerial(string path);

		bool ValidateVolume(IDopFileSource fileSource);

		bool ValidateVolume(IDopFolder folder);

		bool IsRemovableDrive(string driveName);

		bool IsNetworkDrive(string driveName);

		void Suspend();

		bool TryGetVolumeLetter(string guid, out string driveLetter);
	}
}
