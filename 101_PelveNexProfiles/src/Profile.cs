/*
 * Represents one calibration profile file. The constructor reads its id, cancelled ids,
 * description and help through ModulesHelper. LoadData separately loads the native profile data,
 * which the focal length, focus and image checks need. ReleaseData frees that data and is called
 * by both Dispose and the finalizer. ProfilesManager.NullProfile counts as always loaded and is
 * never released.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PelveNex.CorrectionEngine.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;

namespace PelveNex.Profiles
{
    internal class Profile : IProfile
    {
        private readonly int numericId;
        private readonly string filePath = string.Empty;
        private readonly string id = string.Empty;
        private readonly string[] cancelledIds = new string[0];
        private readonly string description = string.Empty;
        private readonly string help = string.Empty;

        /// <summary>
        /// Native profile data; IntPtr.Zero until LoadData succeeds and again after release.
        /// </summary>
        private IntPtr data = IntPtr.Zero;

        public Profile(string filePath)
        {
            var fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists)
            {
                throw new FileNotFoundException(filePath);
            }
            this.filePath = filePath;
            // LoadInfo fills the readonly fields through out parameters, and a false return aborts
            // construction.
            if (!ModulesHelper.Instance.LoadInfo(this.filePath, out id, out cancelledIds, out description, out help))
            {
                throw new InvalidDataException(filePath);
            }
            // Get the Numeric part from the profile ID
            string numericPart = "";
            // Keeps every digit of the id in order, so "AB12_3" gives "123" and NumericId 123. An
            // id with no digits makes Int32.Parse throw FormatException, and a digit string too
            // large for an int throws OverflowException.
            foreach (char c in this.id)
            {
                if (Char.IsDigit(c))
                    numericPart += c.ToString();
            }
            this.numericId = Int32.Parse(numericPart);
        }

        /// <summary>
        /// Leaves every field at its initializer: empty strings, an empty cancelled list and no
        /// data.
        /// </summary>
        internal Profile()
        {
        }

        ~Profile()
        {
            Dispose();
        }

        #region IProfile Members

        public string Id
        {
            get { return id; }
        }

        public int NumericId
        {
            get { return numericId; }
        }

        public IEnumerable<string> CancelledIds
        {
            get { return cancelledIds; }
        }

        public string Description
        {
            get { return description; }
        }

        public string Help
        {
            get { return help; }
        }

        public bool IsLoaded
        {
            // NullProfile counts as loaded even with no data, so LoadData returns true for it
            // without calling the helper.
            get { return this == ProfilesManager.NullProfile || data != IntPtr.Zero; }
        }

        public string FilePath
        {
            get { return filePath; }
        }

        public IntPtr ProfileData
        {
            get { return data; }
        }

        public void Dispose()
        {
            ReleaseData();
        }

        public override string ToString()
        {
            if (this == ProfilesManager.NullProfile)
            {
                return "Null Profile";
            }
            return string.Format("{0}, {1}", id, description);
        }

        public override bool Equals(object obj)
        {
            var c = obj as IProfile;
            // Accepts any IProfile and compares ids case-sensitively. GetHashCode uses the same
            // id, so the two stay consistent.
            return c != null && Id.Equals(c.Id);
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        public bool GetFocalLengthAmbiguity(IExif exif, out float min, out float max, out float val)
        {
            // The outputs are set to NaN first, so they hold a defined value when the profile is
            // not loaded and false is returned.
            min = max = val = float.NaN;
            if (!IsLoaded)
            {
                return false;
            }
            return ModulesHelper.Instance.GetFocalLengthAmbiguity(this, exif, out min, out max, out val);
        }

        public bool GetImageFocus(IExif exif, out float focus)
        {
            focus = float.NaN;
            if (!IsLoaded)
            {
                return false;
            }
            return ModulesHelper.Instance.GetImageFocus(this, exif, out focus);
        }

        public float[] GetFocusRange(IExif exif)
        {
            return ModulesHelper.Instance.GetFocusRange(this, exif);
        }

        public bool LoadData()
        {
            if (IsLoaded)
            {
                return true;
            }
            data = ModulesHelper.Instance.LoadProfile(filePath);
            return IsLoaded;
        }

        public bool ValidateImage(IImage image)
        {
            // The loaded check comes before the null check, so an unloaded profile throws this
            // exception even for a null image.
            if (!IsLoaded)
            {
                throw new Exception("Caf not loaded");
            }
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            return ModulesHelper.Instance.ValidateImage(this, image);
        }

        #endregion

        private void ReleaseData()
        {
            // Zeroing data after destroying it makes a second call do nothing, such as the
            // finalizer running after an explicit Dispose.
            if (IsLoaded && this != ProfilesManager.NullProfile)
            {
                ModulesHelper.Instance.DestroyProfile(this);
                data = IntPtr.Zero;
            }
        }
    }
}
