using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PelveNex.CorrectionEngine.Base;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;

namespace PelveNex.CorrectionEngine.Calibration
{
    /// <summary>
    /// Engine entry points for calibration modules (CAF files) and their catalogue (the CAF list
    /// database). LoadCafList and LoadProfile hand out engine handles (IntPtr.Zero on failure) that
    /// UnloadCafList and DestroyProfile release. The queries on a profile's calibration data answer
    /// "none" while the profile has no data (ProfileData is zero); the stand-in engine loads none.
    /// </summary>
    public class ModulesHelper : SingletonProviderBase<ModulesHelper>, IModulesHelper
    {
        /// <summary>
        /// Reads a module's header; false when the file is not a readable module.
        /// </summary>
        public bool LoadInfo(string cafFile, out string id, out string[] cancelledId, out string description, out string help)
        {
            LandeZa.CalibrationModule module = LandeZa.CalibrationModule.ReadInfo(cafFile);
            id = module == null ? null : module.Id;
            cancelledId = new string[0];
            description = module == null ? null : module.Id;
            help = module == null ? null : string.Empty;
            return module != null;
        }

        public IntPtr LoadProfile(string cafFile)
        {
            return ToHandle(LandeZa.CalibrationModule.LoadData(cafFile));
        }

        public void DestroyProfile(IProfile profilePtr)
        {
            Release(profilePtr.ProfileData);
        }

        public IntPtr LoadCafList(string pathDb)
        {
            return ToHandle(LandeZa.CalibrationModuleList.Open(pathDb));
        }

        public void UnloadCafList(IProfileList profileList)
        {
            Release(profileList.NativeData);
        }

        /// <summary>
        /// False, with a null version, when the list is not loaded or its version is unreadable.
        /// </summary>
        public bool GetCafListVersion(IntPtr nativeProfileList, out Version version)
        {
            LandeZa.CalibrationModuleList list = GetList(nativeProfileList);
            version = list == null ? null : list.Version;
            return version != null;
        }

        /// <summary>
        /// Allowed when the catalogue lists the module.
        /// </summary>
        public bool IsProfileAllowed(IProfileList profileList, string cafId)
        {
            LandeZa.CalibrationModuleList list = GetList(profileList.NativeData);
            return list != null && list.Contains(cafId);
        }

        public bool IsProfileOutOfDate(IProfileList profileList, string cafId)
        {
            LandeZa.CalibrationModuleList list = GetList(profileList.NativeData);
            return list != null && list.IsOutOfDate(cafId);
        }

        public string[] GetInstalledModules(IProfileList profileList)
        {
            LandeZa.CalibrationModuleList list = GetList(profileList.NativeData);
            return list == null ? new string[0] : list.Modules.Select(m => m.Id).ToArray();
        }

        public string[] GetMatchingModules(IProfileList profileList, IExif exif)
        {
            LandeZa.CalibrationModuleList list = GetList(profileList.NativeData);
            var nativeExif = exif as Metadata.Exif;
            return list == null || nativeExif == null ? new string[0] : list.Match(nativeExif.NativeExif);
        }

        /// <summary>
        /// The modules of a catalogue; none when the database cannot be opened.
        /// </summary>
        public IEnumerable<IModuleInfos> GetAllModules(string pathDb)
        {
            LandeZa.CalibrationModuleList list = LandeZa.CalibrationModuleList.Open(pathDb);
            if (list == null)
            {
                return Enumerable.Empty<IModuleInfos>();
            }

            using (list)
            {
                return list.Modules.Select(m => new ModuleInfos(m)).ToArray();
            }
        }

        public bool IsFocalAmbiguous(IProfile profile, IExif exif)
        {
            float min, max, val;
            return GetFocalLengthAmbiguity(profile, exif, out min, out max, out val);
        }

        public bool GetFocalLengthAmbiguity(IProfile profile, IExif exif, out float min, out float max, out float val)
        {
            min = max = val = float.NaN;
            return false;
        }

        public bool GetImageFocus(IProfile profile, IExif exif, out float focus)
        {
            focus = float.NaN;
            return false;
        }

        /// <summary>
        /// Null when the profile gives no focus range.
        /// </summary>
        public float[] GetFocusRange(IProfile profile, IExif exif)
        {
            return null;
        }

        /// <summary>
        /// Whether the profile's calibration fits the image; a profile without data fits none.
        /// </summary>
        public bool ValidateImage(IProfile profile, IImage image)
        {
            return false;
        }

        private static IntPtr ToHandle(object nativeObject)
        {
            return nativeObject == null ? IntPtr.Zero : new IntPtr((long)NativeMethods.AddObject(nativeObject));
        }

        private static void Release(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
            {
                NativeMethods.ReleaseObject((UInt64)handle.ToInt64());
            }
        }

        private static LandeZa.CalibrationModuleList GetList(IntPtr handle)
        {
            return handle == IntPtr.Zero ? null : NativeMethods.GetObject((UInt64)handle.ToInt64()) as LandeZa.CalibrationModuleList;
        }

        /// <summary>
        /// A catalogue entry. The stand-in engine knows a module by its file only: body, lens and
        /// version read empty.
        /// </summary>
        private sealed class ModuleInfos : IModuleInfos
        {
            internal ModuleInfos(LandeZa.CalibrationModule module)
            {
                Id = module.Id;
                Description = module.Id;
                FileName = module.FileName;
                FileSize = module.FileSize.ToString(CultureInfo.InvariantCulture);
                BodyBrand = BodyIdentifier = BodyName = LensName = Version = string.Empty;
            }

            public string BodyBrand { get; private set; }

            public string BodyIdentifier { get; private set; }

            public string BodyName { get; private set; }

            public int BodyType
            {
                get { return 0; }
            }

            public string Description { get; private set; }

            public string FileName { get; private set; }

            public string FileSize { get; private set; }

            public string Id { get; private set; }

            public string LensName { get; private set; }

            public int Revision
            {
                get { return 0; }
            }

            public string Version { get; private set; }

            public void Dispose()
            {
            }
        }
    }
}
