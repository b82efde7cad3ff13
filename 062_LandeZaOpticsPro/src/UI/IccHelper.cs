/*
 * Decides which color profile previews are shown in and keeps that preference in the program's
 * settings. The preference is read from Settings.Default.PrefsICCDisplay on every access, so
 * ApplyDisplayIcc, ApplyDisplayIccToBitmap and ChangeIccPreferenceIfNeeded all follow its latest
 * value. Changes go through CurrentDisplayIcc, which raises DisplayIccChanged. For the Custom
 * preference, GetDisplayIccProfileFile reads the monitor's profile path from the screen's device
 * context. IsDisplayProfileValid then checks that path and caches its last answer per path and
 * write time under a lock. A Custom profile that fails the check makes ApplyDisplayIcc and
 * ChangeIccPreferenceIfNeeded switch the preference to sRGB.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Helpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interop;
using LandeZa.OpticsPro.Properties;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Color;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.UI;
using Solvanex.UI.DialogBox;

namespace LandeZa.OpticsPro.UI
{
    /// <summary>
    /// Chooses the preview output color profile from the user's display preference and caches the
    /// result of the last display-profile validation. The program's display profile service
    /// (IIccHelperService): the previews, thumbnails and caches ask it for the display profile.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IService))]
    public class IccHelper : IIccHelperService
    {
        /// <summary>
        /// Guards the cached fields below, so concurrent IsDisplayProfileValid calls never pair one
        /// file's path with another file's result.
        /// </summary>
        private object locker = new object();
        /// <summary>
        /// Cache key for IsDisplayProfileValid: a call with the same path and an unchanged last
        /// write time reuses lastCheckedProfileIsValid.
        /// </summary>
        private string lastCheckedProfilePath;
        private DateTime lastCheckedProfileModificationDateUTC;
        private bool lastCheckedProfileCanBeTransformed;
        private bool lastCheckedProfileIsValid;

        /// <summary>
        /// Built on first access to Instance through the public constructor; Lazy's default mode
        /// lets only one thread create it.
        /// </summary>
        private static readonly Lazy<IccHelper> instance = new Lazy<IccHelper>();
        public static IccHelper Instance
        {
            get { return instance.Value; }
        }

        public IccHelper()
        {

        }

        /// <summary>
        /// Raised with the previous and the new profile when the display preference changes.
        /// </summary>
        public event Action<ImageIccProfile, ImageIccProfile> DisplayIccChanged;

        /// <summary>
        /// The user's display preference (Settings.PrefsICCDisplay); saved with the program's
        /// settings.
        /// </summary>
        public ImageIccProfile CurrentDisplayIcc
        {
            // The setting stores the enum as an int, so it is cast on both read and write.
            get { return (ImageIccProfile)Settings.Default.PrefsICCDisplay; }
            set
            {
                var previous = CurrentDisplayIcc;
                // Assigning the current value does nothing, so DisplayIccChanged fires only on a
                // real change.
                if (previous == value)
                {
                    return;
                }

                Settings.Default.PrefsICCDisplay = (int)value;
                // Raised after the setting is written, so a handler that reads CurrentDisplayIcc
                // already sees the new value.
                DisplayIccChanged?.Invoke(previous, value);
            }
        }

        public bool HasValidDisplayIccProfile
        {
            // Computed on every read: the display's profile path is queried again, while the
            // validation result may come from the cache.
            get { return CheckDisplayIccProfile(); }
        }

        public void ApplyDisplayIcc(ICorrectionsParameters correctionsParameters)
        {
            var iccProfile = correctionsParameters.GetCorrectionParameter<Solvanex.Correction.ICC.IICCCorrection>(c => c.OutputICCProfile);

            // sRGB is set first as a default. It stays when the preference is Custom but no
            // profile path is found, or when the stored int matches none of the cases.
            iccProfile.SetValue("sRGB", true);
            switch ((ImageIccProfile)Settings.Default.PrefsICCDisplay)
            {
                case ImageIccProfile.Original:
                    {
                        iccProfile.SetValue("Original", true);
                        break;
                    }
                case ImageIccProfile.AdobeRGB:
                    {
                        iccProfile.SetValue("AdobeRGB", true);
                        break;
                    }
                case ImageIccProfile.sRGB:
                    {
                        iccProfile.SetValue("sRGB", true);
                        break;
                    }
                case ImageIccProfile.Custom:
                    {
                        string file;
                        if (GetDisplayIccProfileFile(out file) && !string.IsNullOrEmpty(file))
                        {
                            if (!IsDisplayProfileValid(file))
                            {
                                // An invalid monitor profile switches the preference to sRGB,
                                // which raises DisplayIccChanged, and the output keeps the sRGB
                                // value set above.
                                CurrentDisplayIcc = ImageIccProfile.sRGB;
                            }
                            else
                            {
                                iccProfile.SetValue(file, true);
                            }
                        }
                        break;
                    }
            }
        }

        public void ChangeIccPreferenceIfNeeded()
        {
            // Only the Custom preference depends on the monitor's profile, so the other
            // preferences never show this warning.
            if (Settings.Default.PrefsICCDisplay == (int) ImageIccProfile.Custom &&
                !CheckDisplayIccProfile())
            {
                LandeZaMessageBox.Show(Resources.MainWindow_DisplayICCInitialCheck,
                                                   Resources.Warning, LandeZaMessageBoxButton.Ok,
                                                   LandeZaMessageBoxImage.Warning);
                // After the warning, the preference falls back to sRGB and DisplayIccChanged is
                // raised.
                CurrentDisplayIcc = ImageIccProfile.sRGB;
            }
        }

        public bool CheckDisplayIccProfile()
        {
            string file;
            return (GetDisplayIccProfileFile(out file) && !string.IsNullOrEmpty(file) && (IsDisplayProfileValid(file)));
        }

        public bool IsDisplayProfileValid(string file)
        {
            lock (locker)
            {
                // The cache is reused only when the path matches and the file still exists with
                // the same last write time. For example, re-saving the profile changes its write
                // time and forces a new check.
                bool sameProfileForValidation = !string.IsNullOrEmpty(lastCheckedProfilePath) && lastCheckedProfilePath == file;
                bool sameProfileIsChecked = sameProfileForValidation && File.Exists(file) && File.GetLastWriteTimeUtc(file) == lastCheckedProfileModificationDateUTC;
                if (!sameProfileForValidation || !sameProfileIsChecked)
                {
                    using (var testIccProfile = new ColorSpace(file))
                    {
                        // A profile counts as valid only if it loads as valid and can also
                        // transform to the Adobe RGB color space.
                        lastCheckedProfileIsValid = testIccProfile.IsValid && testIccProfile.CanTransform(ColorSpace.AdobeRGBColorSpace);
                        lastCheckedProfilePath = file;
                        lastCheckedProfileModificationDateUTC = File.GetLastWriteTimeUtc(file);
                    }
                }

                return lastCheckedProfileIsValid;
            }
        }

        /// <summary>
        /// Converts an image from its colour context (the caches store sRGB images) to the display
        /// profile: the monitor's profile file for Custom, the system's Adobe RGB (1998) profile
        /// for AdobeRGB. For sRGB and Original, with no usable profile file, or when the conversion
        /// fails, the image is returned as it is.
        /// </summary>
        public BitmapSource ApplyDisplayIccToBitmap(BitmapSource bitmap, ColorContext sourceColorContext)
        {
            if (bitmap == null || sourceColorContext == null)
            {
                return bitmap;
            }

            string file = null;
            switch (CurrentDisplayIcc)
            {
                case ImageIccProfile.AdobeRGB:
                    // Adobe RGB uses the profile installed in the system folder's color directory.
                    // If that file is missing, the File.Exists check below returns the image
                    // unchanged.
                    file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"spool\drivers\color\AdobeRGB1998.icc");
                    break;
                case ImageIccProfile.Custom:
                    // A Custom profile is used only if its path can be read and it passes the
                    // cached validation; otherwise file stays null and the image is returned as it
                    // is.
                    if (!GetDisplayIccProfileFile(out file) || string.IsNullOrEmpty(file) || !IsDisplayProfileValid(file))
                    {
                        file = null;
                    }
                    break;
            }

            if (file == null || !File.Exists(file))
            {
                return bitmap;
            }

            try
            {
                var converted = new ColorConvertedBitmap(bitmap, sourceColorContext, new ColorContext(new System.Uri(file)), bitmap.Format);
                // Freezing makes the converted bitmap read-only, so it can be used from threads
                // other than the one that created it.
                converted.Freeze();
                return converted;
            }
            catch (Exception ex)
            {
                // A failed conversion is logged, and the unconverted image is returned instead of
                // the exception reaching the caller.
                Log.Helper.OpticsPro().Warn(ex, "Unable to apply the display profile '{0}' to an image", file);
                return bitmap;
            }
        }

        /// <summary>
        /// The profile is read when asked for; nothing to start or stop.
        /// </summary>
        public void InitService()
        {
        }

        /// <summary>
        /// The service holds nothing that needs releasing, so it never blocks closing.
        /// </summary>
        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        private bool GetDisplayIccProfileFile(out string iccFile)
        {
            iccFile = null;
            // Window handle zero asks for the screen's device context rather than the context of a
            // single window.
            var hWnd = new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);

            IntPtr hdc = Functions.GetDC(hWnd);
            if (hdc == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                // 300 characters are reserved for the path; the size is passed by ref so the call
                // can change it.
                uint pcchProfile = 300;
                var strProfile = new StringBuilder((int)pcchProfile);

                if (!Functions.GetICMProfile(hdc, ref pcchProfile, strProfile))
                {
                    return false;
                }
                iccFile = strProfile.ToString();
                return true;
            }
            finally
            {
                // Released in finally, so the device context is given back on both the failure and
                // the success path once it has been obtained.
                Functions.ReleaseDC(IntPtr.Zero, hdc);
            }
        }

    }
}
