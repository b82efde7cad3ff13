/*
 * Declares the contracts for calibration profiles, the profile list they are checked against,
 * descriptive records per module, and a helper that works across all three. IProfile and
 * IProfileList expose managed members alongside raw native pointers (ProfileData, NativeData).
 * IModulesHelper repeats many of their queries as standalone calls that take the profile or list,
 * plus an IExif where needed. It also returns IntPtr values from LoadCafList and LoadProfile. Its
 * UnloadCafList and DestroyProfile take the wrapper types instead of pointers.
 */
namespace PelveNex.CorrectionEngine.Interfaces.Calibration 
{
    using System;
    using System.Collections.Generic;
    using PelveNex.CorrectionEngine.Interfaces.Metadata;
    using Image = PelveNex.CorrectionEngine.Interfaces.Image;

    public interface IProfile : IDisposable 
    {
        string Id { get;}
        int NumericId { get;}
        string Description { get;}
        bool IsLoaded { get;} 
        string FilePath { get;}
        IntPtr ProfileData { get;}

        bool LoadData();
        bool ValidateImage(Image.IImage image);
        float[] GetFocusRange(IExif exif);
        bool GetImageFocus(IExif exif, out float focus);
        /// <summary>
        /// Returns a success flag and, through the out parameters, a min, a max and a value worked
        /// out against the given Exif data.
        /// </summary>
        bool GetFocalLengthAmbiguity(IExif exif, out float min, out float max, out float val);
    }

    public interface IProfileList : IDisposable
    {
        Version Version { get; }
        IntPtr NativeData { get; }

        /// <summary>
        /// Both checks here take an IProfile, whereas the IModulesHelper equivalents take a caf
        /// identifier string.
        /// </summary>
        bool IsProfileAllowed(IProfile profile);

        bool IsProfileOutOfDate(IProfile profile);

        string[] GetAvailableModules();

        string[] GetMatchingModules(IExif exif);
    }

    public interface IModuleInfos : IDisposable
    {
        string BodyBrand { get; }
        string BodyIdentifier { get; }
        string BodyName { get; }
        int BodyType { get; }
        string Description { get; }
        string FileName { get; }
        string FileSize { get; }
        string Id { get; }
        string LensName { get; }
        int Revision { get; }
        string Version { get; }
    }

    public interface IModulesHelper
    {
        IEnumerable<IModuleInfos> GetAllModules(string pathDb);
        bool GetCafListVersion(IntPtr nativeProfileList, out Version version);
        bool IsFocalAmbiguous(IProfile profile, IExif exif);
        bool GetFocalLengthAmbiguity(IProfile profile, IExif exif, out float min, out float max, out float val);
        float[] GetFocusRange(IProfile profile, IExif exif);
        bool GetImageFocus(IProfile profile, IExif exif, out float focus);
        string[] GetInstalledModules(IProfileList profileList);
        string[] GetMatchingModules(IProfileList profileList, IExif exif);
        bool IsProfileAllowed(IProfileList profileList, String cafId);
        bool IsProfileOutOfDate(IProfileList profileList, String cafId);
        IntPtr LoadCafList(String pathDb);
        bool LoadInfo(String cafFile, out String id, out String[] cancelledId, out String description, out String help);
        IntPtr LoadProfile(String cafFile);
        void DestroyProfile(IProfile profilePtr);
        bool ValidateImage(IProfile profile, Image.IImage image);
        void UnloadCafList(IProfileList profileList);
    }
}
