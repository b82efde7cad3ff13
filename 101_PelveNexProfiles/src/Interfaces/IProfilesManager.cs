/*
 * Shared, disposable contract for holding loaded CAF profiles together with the CAF list that
 * decides which profiles are allowed or out of date. Callers add profiles from directories or
 * files, query them by id or by EXIF data, remove them, and replace or reload the list. Events
 * report per-file load progress, list updates, and profile additions or removals.
 */
using System;
using System.Collections.Generic;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace PelveNex.Profiles.Interfaces
{
    [ExportModuleType]
    public interface IProfilesManager : IDisposable, ISharedModule
    {
        /// <summary>
        /// ProfilesManager raises this with the file path on CafLoading, the description on
        /// CafLoaded, the exception on CafLoadError and the file count on AddingCafsStarted.
        /// </summary>
        event Action<LoadCafState, object> LoadCafStateChanged;
        event Action<IProfilesManager> ProfileListUpdated;
        event EventHandler ProfilesAdded;
        event EventHandler ProfilesRemoved;

        IProfilesConfig ProfilesConfig
        {
            get;
        }

        Version ProfilesListVersion
        {
            get;
        }

        IEnumerable<IProfile> AllowedProfiles
        {
            get;
        }

        IEnumerable<IProfile> UnallowedProfiles
        {
            get;
        }

        IEnumerable<IProfile> OutOfDateProfiles
        {
            get;
        }

        int CountProfiles
        {
            get;
        }

        bool AddCafsFromDefaultDirectory();
        bool AddCafsFromDirectory(string cafsDirectory);
        bool AddCafsFromFiles(IEnumerable<string> cafsFilePath);

        IEnumerable<IProfile> GetAllMatchingProfiles(IExif exif);

        bool UpdateProfilesList(string cafListFilePath);
        IProfile GetProfile(string id);
        IList<IProfile> GetProfiles(IExif exif);
        string[] GetProfilesIds(IExif exif);
        /// <summary>
        /// When removeFromDisc is true, ProfilesManager also tries to delete the profile's file
        /// after disposing it.
        /// </summary>
        void RemoveProfile(IProfile profile, bool removeFromDisc = false);
        void RemoveProfiles(IEnumerable<IProfile> profiles, bool removeFromDisc = false);
        bool BuildProfilesList(IEnumerable<IExif> exifs, out ICollection<BodyType> bodies, out ICollection<string> cafIds);
        void LoadProfilesList();
        void UnloadProfilesList();
    }
}
