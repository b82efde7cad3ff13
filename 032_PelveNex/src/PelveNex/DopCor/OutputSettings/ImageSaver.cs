/*
 * Maps a user's file-output choices onto the image-correction engine and then writes the corrected
 * image to disk. ApplyOutputSettings writes resolution, resampling, ICC, bit-depth and watermark
 * keys into the cloned CorrectionSettings dictionary. GenerateTargets then hands that dictionary
 * to the agent as an output target, so the keys reach the engine only if ApplyOutputSettings runs
 * first. Save takes the target's rendered image, copies the source EXIF onto it and calls
 * SaveImage. SaveImage resolves the output path, checks the folder and disk space, fills EXIF tags
 * and hands the file to SaveImageInternal, which subclasses override.
 */
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.CorrectionEngine.Color;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DopCor.Base;
using PelveNex.DopCor.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interop;
using PelveNex.Logger.Extension;
using Solvanex.Correction.ICC;
using Solvanex.Correction.ICC.OutputSettings;
using IOFile = System.IO.File;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq.Expressions;
using System.Linq;
using PelveNex.CorrectionEngine.Collection;

namespace PelveNex.DopCor.OutputSettings
{
    /// <summary>
    /// Base saver that produces one output image per settings entry; subclasses override
    /// GenerateTargets, Save and SaveImageInternal to produce more than one image.
    /// </summary>
    public class ImageSaver
    {
        /// <summary>
        /// Targets created by GenerateTargets; Save reads index 0 and ClearTargets disposes each
        /// entry, so the list order is the order in which targets were added.
        /// </summary>
        protected List<ITarget> targets = new List<ITarget>();

        readonly ICorrectionSettingsService correctionSettingsService;
        readonly string productNameAndMajorVersion;

        /// <summary>
        /// Resolves the settings service and the product display name through the service locator,
        /// then passes them to the internal constructor, which rejects a null service or an empty
        /// name.
        /// </summary>
        public ImageSaver() : this(ServiceLocatorHelperExtension.ServiceLocator(Extensibility.Services.Helper).GetModule<ICorrectionSettingsService>(null),
            ServiceLocatorHelperExtension.ServiceLocator(Extensibility.Services.Helper).GetModule<LandeZa.OpticsPro.Interfaces.IDopProductDescription>(null).ProductNameAndDisplayVersion)
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so both services are resolved before any
        /// argument is checked.
        /// </summary>
        public ImageSaver(string sourceImagepath, IDictionary<string, object> correctionSettings, IFileOutputSettings outputSettings) : this()
        {
            if (sourceImagepath == null)
                throw new NullReferenceException("sourceImagepath");
            if (correctionSettings == null)
                throw new NullReferenceException("correctionSettings");
            if (outputSettings == null)
                throw new NullReferenceException("outputSettings");

            OutputSettings = outputSettings;
            // The path is made absolute here, so the output folder derived from it later never
            // depends on the current directory.
            this.SourceImagePath = Path.GetFullPath(sourceImagepath);
            // Stores what CloneSettings returns; ApplyOutputSettings and the output targets write
            // into and read from this dictionary, not the caller's argument.
            this.CorrectionSettings = correctionSettingsService.CloneSettings(correctionSettings);
        }

        /// <summary>
        /// Constructor that takes its dependencies directly instead of using the service locator;
        /// the product name later becomes the EXIF Software tag.
        /// </summary>
        internal ImageSaver(ICorrectionSettingsService correctionSettingsService, string productNameAndMajorVersion)
        {
            if (correctionSettingsService == null)
                throw new ArgumentNullException("correctionSettingsService");
            if (String.IsNullOrEmpty(productNameAndMajorVersion))
                throw new ArgumentNullException("productNameAndMajorVersion");

            this.correctionSettingsService = correctionSettingsService;
            this.productNameAndMajorVersion = productNameAndMajorVersion;
        }

        public IDictionary<string, object> CorrectionSettings { get; private set; }
        public IFileOutputSettings OutputSettings { get; private set; }
        public string SourceImagePath { get; private set; }

        /// <summary>
        /// Translates OutputSettings into engine keys inside CorrectionSettings. Plain keys are set
        /// directly, while the ICC profile, rendering intent and inverted-channel flag are set
        /// through the parameter object built below.
        /// </summary>
        public void ApplyOutputSettings()
        {
            if (CorrectionSettings == null)
                throw new NullReferenceException("correctionSettings");

            // The parameter view is obtained before any key is written and is used only for the
            // ICC-related values further down.
            ICorrectionsParameters parameters = correctionSettingsService.GetParameters(CorrectionSettings);

            // Resolution and its unit are always written, even when resampling is off.
            CorrectionSettings["OutputResolution"] = OutputSettings.CustomResolution;

            switch (OutputSettings.ResolutionUnit)
            {
                case ImageResolutionUnit.dpi: CorrectionSettings["OutputResolutionUnit"] = "dpi"; break;
                case ImageResolutionUnit.ppc: CorrectionSettings["OutputResolutionUnit"] = "ppc"; break;
                default: throw new Exception("Invalid ImageResolutionUnit");
            }

            // Size, unit and interpolation keys are written only when resampling is allowed;
            // otherwise any existing values in the dictionary are left as they are.
            if (OutputSettings.AllowResampling)
            {
                CorrectionSettings["OutputWidth"] = (float)OutputSettings.OutputWidth;
                CorrectionSettings["OutputHeight"] = (float)OutputSettings.OutputHeight;

                switch (OutputSettings.OutputSizeUnit)
                {
                    case ImageSizeUnit.Centimeters: CorrectionSettings["OutputSizeUnit"] = "cm"; break;
                    case ImageSizeUnit.Inches: CorrectionSettings["OutputSizeUnit"] = "in"; break;
                    case ImageSizeUnit.Pixels: CorrectionSettings["OutputSizeUnit"] = "px"; break;
                    default: throw new Exception("Invalid ImageSizeUnit");
                }

                switch (OutputSettings.InterpolationType)
                {
                    case ImageInterpolation.Average: CorrectionSettings["OutputInterpolation"] = "Average"; break;
                    case ImageInterpolation.Bilinear: CorrectionSettings["OutputInterpolation"] = "Bilinear"; break;
                    case ImageInterpolation.Bicubic: CorrectionSettings["OutputInterpolation"] = "Bicubic"; break;
                    // BicubicSharper has no engine mode of its own: it becomes Bicubic plus a
                    // sharpen intensity taken from OutputSettings.Sharpness.
                    case ImageInterpolation.BicubicSharper:
                        CorrectionSettings["OutputInterpolation"] = "Bicubic";
                        CorrectionSettings["OutputSharpenIntensity"] = OutputSettings.Sharpness;
                        break;
                }
            }

            // The output ICC profile takes a profile name for the built-in cases, or a file path
            // for Custom.
            ICorrectionParameter corrParameter = parameters.GetCorrectionParameter<IICCCorrection>(c => c.OutputICCProfile);
            switch (OutputSettings.IccProfile)
            {
                case ImageIccProfile.Original: corrParameter.SetValue("Original", true); break;
                case ImageIccProfile.sRGB: corrParameter.SetValue("sRGB", true); break;
                case ImageIccProfile.AdobeRGB: corrParameter.SetValue("AdobeRGB", true); break;
                // A custom profile must exist on disk; otherwise saving stops with
                // CouldNotFindCustomICC before any further settings are written.
                case ImageIccProfile.Custom:
                    if (!IOFile.Exists(OutputSettings.CustomIccProfile))
                        throw new SaveImageException(SaveImageStatusCode.CouldNotFindCustomICC, OutputSettings.CustomIccProfile);
                    corrParameter.SetValue(OutputSettings.CustomIccProfile, true);
                    break;
                default:
                    throw new NotSupportedException("Non supported ICC profile");
            }

            // Only settings objects that also implement IICCOutputSettings supply a rendering
            // intent; for them the inverted-channel flag is reset to false first.
            if (this.OutputSettings is IICCOutputSettings)
            {
                var iccOutput = this.OutputSettings as IICCOutputSettings;
                parameters.GetCorrectionParameter<IICCCorrection>(c => c.RenderingIntent).SetValue(iccOutput.RenderingIntent, true);
                var invertedChannelValueCorrectionParameter = parameters.GetCorrectionParameter<IICCCorrection>(c => c.InvertedChannelValue);
                invertedChannelValueCorrectionParameter.SetValue(false, true);
                // Channel inversion is turned on only for JPEG output with a custom profile that
                // loads as a valid CMYK color space. If the profile fails to load, the error is
                // logged and the flag stays false.
                if (OutputSettings.FormatType == OutputFormatType.Jpeg && OutputSettings.IccProfile == ImageIccProfile.Custom)
                {
                    try
                    {
                        var colorSpace = new ColorSpace(OutputSettings.CustomIccProfile);
                        if (colorSpace.IsValid && colorSpace.IsCMYK)
                            invertedChannelValueCorrectionParameter.SetValue(true, true);
                    }
                    catch (Exception e)
                    {
                        DopCorLogExtension.DopCor(Log.Helper).Error(e, "Invalid ICC profile");
                    }
                }
            }

            // JPEG always gets 8-bit depth, and TIFF gets it only when Tiff8Bits is set; in every
            // other case the OutputDepth key is left untouched.
            if (OutputSettings.FormatType == OutputFormatType.Jpeg ||
              (OutputSettings.FormatType == OutputFormatType.Tiff && OutputSettings.Tiff8Bits))
            {
                CorrectionSettings["OutputDepth"] = 8;
            }

            IWatermark watermark = OutputSettings.Watermark;
            // The Active flag is always written, so turning the watermark off clears any earlier
            // activation in the dictionary.
            CorrectionSettings["WatermarkActive"] = watermark.Active;

            // For an active watermark only the file and margins come from the user; opacity 1.0
            // and a scale of 0.1 relative to the input image are fixed.
            if (watermark.Active)
            {
                CorrectionSettings["WatermarkFile"] = watermark.FileName;
                CorrectionSettings["WatermarkXMargin"] = watermark.Position.X;
                CorrectionSettings["WatermarkYMargin"] = watermark.Position.Y;
                CorrectionSettings["WatermarkOpacity"] = 1.0f;
                CorrectionSettings["WatermarkScaleMode"] = "RelativeToInputImage";
                CorrectionSettings["WatermarkScale"] = 0.1f;
            }
        }

        /// <summary>
        /// Despite its name this returns nothing: it either succeeds or throws. It may also create
        /// the output folder as a side effect.
        /// </summary>
        public void IsValidOutputFilePath(string outputPath)
        {
            if (String.IsNullOrEmpty(outputPath))
                throw new ArgumentNullException("outputPath");

            // For a bare file name such as "a.jpg" this yields an empty string; a root path such
            // as "C:\" yields null.
            string outputFolderPath = Path.GetDirectoryName(outputPath);
                     
            try
            {
                // Creation errors are logged with the folder name and then rethrown unchanged.
                DirectoryHelper.Instance.TryCreateDirectory(outputFolderPath);
            }
            catch (Exception ex)
            {
                CommonLogExtension.Image(Log.Helper).Error(ex, string.Format("Could not create output folder {0}", outputFolderPath));
                throw;
            }

            if (String.IsNullOrEmpty(outputFolderPath))
                throw new DirectoryNotFoundException(String.Format("Folder {0} not found", outputFolderPath));

            // Fails with NotEnoughDiskSpace when CheckAvailableDiskSpace finds no matching local
            // drive with more than 1 MiB free.
            if(!CheckAvailableDiskSpace(outputPath))
                throw new SaveImageException(SaveImageStatusCode.NotEnoughDiskSpace, outputPath);

        }

        /// <summary>
        /// Builds the target path without touching the disk. An explicit FullOutputPath wins;
        /// otherwise the folder comes from the source or destination setting, and the file name
        /// from AppendSuffixToFilename.
        /// </summary>
        public static string GetOutputFilePath(string sourceImagePath, IFileOutputSettings outputSettings)
        {
            if (!String.IsNullOrEmpty(outputSettings.FullOutputPath))
                return outputSettings.FullOutputPath;

            // With no source path there is nothing to derive a name from, so null is returned and
            // callers treat that as "no path".
            if (String.IsNullOrEmpty(sourceImagePath))
                return null;

            string outputFolderPath = Path.GetDirectoryName(sourceImagePath);
            string destinationFolderPath = outputSettings.DestinationFolder;

            // TrimSeps strips surrounding separators while keeping UNC prefixes and drive roots
            // intact.
            if (!String.IsNullOrEmpty(destinationFolderPath))
                TrimSeps(ref destinationFolderPath);

            // A rooted destination replaces the source folder; a relative one is nested under it.
            // Example: source "D:\shots\a.nef" with destination "out" gives the folder
            // "D:\shots\out".
            if (outputSettings.DestinationIsOriginalFolder == false && !String.IsNullOrEmpty(destinationFolderPath))
                outputFolderPath = Path.IsPathRooted(destinationFolderPath) ? destinationFolderPath :
                    Path.Combine(outputFolderPath, destinationFolderPath);

            // Continuing that example with Suffix "_x" and JPEG output, the file name is
            // "a_x.jpg", so the full path is "D:\shots\out\a_x.jpg".
            string outputFileName = AppendSuffixToFilename(sourceImagePath, outputSettings);

            try
            {
                return  Path.Combine(outputFolderPath, outputFileName);
            }
            catch (ArgumentException)
            {
                // Path.Combine throws ArgumentException on malformed input; this is reported as
                // null, the same as a missing source.
                return null;
            }
        }

        /// <summary>
        /// Returns the plain output path when it is neither on disk nor among reservedFileNames;
        /// otherwise it asks UniqueNameHelper for another name using the "-{0}" pattern.
        /// </summary>
        public static string GetUniqueOutputFilePath(string sourceImagePath, IFileOutputSettings outputSettings, IEnumerable<string> reservedFileNames)
        {
            string outputFullPath = GetOutputFilePath(sourceImagePath, outputSettings);

            if (outputFullPath == null)
                return null;

            // The reserved list covers names already chosen by other pending saves that are not on
            // disk yet.
            if ((!IOFile.Exists(outputFullPath)) && (!reservedFileNames.Contains(outputFullPath)))
                return outputFullPath;

            return UniqueNameHelper.FindUniqueFileName(outputFullPath, "-{0}", reservedFileNames);
        }

        protected void SetOutputExifs(IImage image)
        {
            if (image == null)
                throw new ArgumentNullException("image");
            if (string.IsNullOrEmpty(SourceImagePath))
                throw new ArgumentException("sourceImagePath");

            object tmp;
            if (!CorrectionSettings.TryGetValue("LoadRotation", out tmp))
                DopCorLogExtension.DopCor(Log.Helper).Warn("Unable to retrieve load rotation");
            object tmp2;
            if (!CorrectionSettings.TryGetValue("UserRotation", out tmp2))
                DopCorLogExtension.DopCor(Log.Helper).Warn("Unable to retrieve user rotation");
            int outputRotation;
            object tmp3;
            // Rotations are counted in quarter turns. Without an explicit OutputRotation, the load
            // and user rotations are summed modulo 4: for example, 3 + 2 gives 5 % 4 = 1, which is
            // 90° clockwise. When OutputRotation is present, the orientation is written as
            // unrotated (0).
            if (!CorrectionSettings.TryGetValue("OutputRotation", out tmp3))
            {
                //LoadRotation and UserRotation are already set if OutputRotation not specified
                if (tmp == null)
                    tmp = 0;
                if (tmp2 == null)
                    tmp2 = 0;
                //general case: no OutputRotation, the number of 90 degrees rotations is the sum
                outputRotation = (Convert.ToInt32(tmp) + Convert.ToInt32(tmp2)) % 4;
            }
            else
            {
                //outputRotation has been specified in the settings
                outputRotation = 0;
            }

            //............................
            //... outputRotation values ...
            //............................
            // CLOCKWISE
            // 0:     0
            // 1:    90
            // 2:   180
            // 3:   270

            ushort[] corrections = { 1,                 // None,
                                     6,                 // Rotation 90° CW
                                     3,                 // Rotation 180°
                                     8 };               // Rotation 270° CW

            // The EXIF Orientation codes used are 1, 6, 3 and 8, indexed by the quarter-turn
            // count; a count of 1 writes 6.
            image.Exif[ExifKey.Orientation] = corrections[outputRotation];

            //............................
            //... invert in DNG case  ...
            //............................
            //
            // In the DNG case the landeza output file contains the bits rotated correctly
            // so we need to give it the opposite EXIF rotation.

            if (OutputSettings.FormatType == OutputFormatType.Dng)
            {
                // DNG pixels already carry the rotation, so the opposite turn is written instead:
                // count 1 gives (4 - 1) % 4 = 3, which writes code 8. A count of 0 stays 0.
                int invertRotation = (4 - outputRotation) % 4;
                image.Exif[ExifKey.Orientation] = corrections[invertRotation];
            }

            object tmpAuthor;
            if (CorrectionSettings.TryGetValue("UserExifAuthor", out tmpAuthor) &&
                !string.IsNullOrEmpty((string)tmpAuthor))
                image.Exif[ExifKey.Author] = (string)tmpAuthor;

            object tmpCopyright;
            if (CorrectionSettings.TryGetValue("UserExifCopyright", out tmpCopyright) &&
                !string.IsNullOrEmpty((string)tmpCopyright))
                image.Exif[ExifKey.Copyright] = (string)tmpCopyright;

            // The Software tag is always overwritten with the product name given to the
            // constructor.
            image.Exif[ExifKey.Software] = productNameAndMajorVersion;

            object tmpRating;
            if (CorrectionSettings.TryGetValue("UserExifRating", out tmpRating) &&
             tmpRating != null)
            {
                // The rating is parsed from its text form, written to EXIF, then mirrored into
                // XMP. The XMP block is loaded from the current EXIF, has both rating properties
                // set, and is saved back.
                var ratingValue = uint.Parse(tmpRating.ToString());
                image.Exif[ExifKey.Rating] = ratingValue;
                IXmpMetadata metaData = XmpMetadata.Create();
                metaData.LoadFromExif(image.Exif);
                // xmp:Rating keeps the raw value, while the MicrosoftPhoto rating is looked up in
                // the table {0, 1, 25, 50, 75, 99}; for example, rating 4 becomes 75.
                metaData.SetProperty("http://ns.adobe.com/xap/1.0/", "xmp", "Rating", ratingValue);
                //http://msdn.microsoft.com/en-us/library/windows/desktop/ee719905(v=vs.85).aspx
                metaData.SetProperty("http://ns.microsoft.com/photo/1.0/", "MicrosoftPhoto", "Rating",
                                     new int[] { 0, 1, 25, 50, 75, 99 }[(int)ratingValue]);
                metaData.SaveToExif(image.Exif);
            }

            // Marks the written file as not raw, whatever the source was.
            image.Exif[ExifKey.LandeZaIsRaw] = false;

            // The same custom resolution is written for both axes, matching the single value that
            // ApplyOutputSettings sends to the engine.
            image.Exif[ExifKey.XResolution] = OutputSettings.CustomResolution;
            image.Exif[ExifKey.YResolution] = OutputSettings.CustomResolution;

            // The values follow the EXIF ResolutionUnit convention: 2 for inches (dpi) and 3 for
            // centimeters (ppc).
            switch (OutputSettings.ResolutionUnit)
            {
                case ImageResolutionUnit.dpi: image.Exif[ExifKey.ResolutionUnit] = 2; break;
                case ImageResolutionUnit.ppc: image.Exif[ExifKey.ResolutionUnit] = 3; break;
                default: throw new Exception("Invalid ImageResolutionUnit");
            }
        }

        /// <summary>
        /// Order matters: the path is resolved, then the folder and disk space are checked, then
        /// EXIF is filled, then the format is mapped, and only then is the file written. The data
        /// argument is passed through untouched to SaveImageInternal.
        /// </summary>
        protected string SaveImage(IImage image, object data)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            string outputPath = GetOutputFilePath(this.SourceImagePath, this.OutputSettings);

            // The check runs on the first-choice path; if a file already exists there, the unique
            // name picked below is used instead.
            this.IsValidOutputFilePath(outputPath);

            SetOutputExifs(image);

            FileFormat outputFormat;

            switch (this.OutputSettings.FormatType)
            {
                case OutputFormatType.Tiff:
                    outputFormat = FileFormat.FileFormatTIFF;
                    break;
                case OutputFormatType.Jpeg:
                    outputFormat = FileFormat.FileFormatJPEG;
                    break;
                case OutputFormatType.Dng:
                    outputFormat = FileFormat.FileFormatDNG;
                    break;
                default:
                    throw new SaveImageException(SaveImageStatusCode.InvalidFormat);
            }

            try
            {
                // An existing file is a hard error unless UseUniqueNaming is on, in which case a
                // new name is chosen with an empty reserved list.
                if (IOFile.Exists(outputPath))
                {
                    if (!this.OutputSettings.UseUniqueNaming)
                    {
                        throw new SaveImageException(SaveImageStatusCode.FileAlreadyExists, outputPath);
                    }

                    outputPath = GetUniqueOutputFilePath(this.SourceImagePath, this.OutputSettings, new string[] { });
                }

                SaveImageOptions options = new SaveImageOptions();

                options.JPEGQuality = (uint)this.OutputSettings.JpegQuality;
                options.TIFFCompression = this.OutputSettings.TiffCompression;
                options.TIFFForce8bits = this.OutputSettings.Tiff8Bits;

                // SaveExif is off only when ColorSpace is the sole selected field, and
                // SaveColorSpace follows the ColorSpace flag. So ColorSpace alone saves just the
                // color space, ColorSpace plus other fields saves both, and a set without
                // ColorSpace saves EXIF only.
                options.SaveExif = this.OutputSettings.SavedExifFields != ExifFields.ColorSpace;
                options.SaveColorSpace = this.OutputSettings.SavedExifFields.HasFlag(ExifFields.ColorSpace);

                // The virtual hook lets subclasses write several images into one file using data.
                SaveImageInternal(image, outputPath, outputFormat, options, data);

                return outputPath;

            }
            catch (SaveImageException)
            {
                // Both SaveImageException types pass through with their status codes; any other
                // exception is wrapped with status Unknown and keeps the original as the inner
                // exception.
                throw;
            }
            catch (PelveNex.CorrectionEngine.Image.SaveImageException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new SaveImageException(SaveImageStatusCode.Unknown, e.Message, e);
            }
        }

        /// <summary>
        /// Base behavior writes only mainImage and ignores data.
        /// </summary>
        internal virtual void SaveImageInternal(IImage mainImage, string outputPath, FileFormat outputFormat, SaveImageOptions options, object data)
        {
            mainImage.Save(outputPath, outputFormat, options);
        }

        /// <summary>
        /// Registers a single output target named "Process__" plus the settings id, using
        /// CorrectionSettings as they are at the moment of the call.
        /// </summary>
        internal virtual IEnumerable<ITarget> GenerateTargets(Agent agent, LandeZa.OpticsPro.OutputSettings.FileOutputSettings fileSettings, IFilter filter)
        {
            targets.Add(agent.AddTarget("Process__" + fileSettings.Id, TargetMode.TargetOutput, CorrectionSettings, filter));
            return targets;
        }

        /// <summary>
        /// Renders and saves the first target's output. Failures are recorded in processInfo rather
        /// than thrown, so one failing output does not stop the caller's loop.
        /// </summary>
        internal virtual void Save(IImage sourceImage, ProcessInfo processInfo)
        {
            // The source EXIF is wrapped in a new Exif and assigned to the rendered image, so
            // SetOutputExifs edits that object rather than the source image's own EXIF.
            Exif exif = new Exif((Exif)sourceImage.Exif);

            var target = targets[0];

            using (IImage image = target.GetOutputImage(0))
            {
                // When the engine produced no image, the error is recorded and the method returns
                // before the target is disposed below.
                if (image == null)
                {
                    processInfo.AppendError(new SaveImageException(SaveImageStatusCode.CouldNotRetrieveTarget));
                    return;
                }

                image.Exif = exif;

                try
                {
                    var savedMainOutputImagePath = SaveImage(image, null);
                    // The logged path is recomputed from the settings, so it shows the
                    // first-choice name even when a unique name was used; the path actually saved
                    // is the one recorded in processInfo.
                    DopCorLogExtension.DopCor(Log.Helper).Info("Image saved for settings {0}: '{1}'", OutputSettings.OutputName, GetOutputFilePath(this.SourceImagePath, this.OutputSettings));
                    processInfo.AppendSavedImage(OutputSettings, savedMainOutputImagePath);
                }
                catch (Exception e)
                {
                    processInfo.AppendError(e);
                }
            }

            // The target is disposed after saving whether or not the save succeeded, but it
            // remains in the targets list.
            target.Dispose();
        }
        /// <summary>
        /// Casts each entry to the concrete Target to dispose it; the list itself is not emptied.
        /// </summary>
        internal virtual void ClearTargets()
        {
            foreach (PelveNex.CorrectionEngine.Interfaces.Agent.ITarget target in targets)
                ((Target)target).Dispose();
        }

        //
        // Private methods
        //
        private static bool CheckAvailableDiskSpace(string filePath)
        {
            try
            {
                // An existing file is being overwritten, and UNC shares have no local drive entry,
                // so both cases count as having enough space.
                if (IOFile.Exists(filePath) || Shlwapi.PathIsUNC(filePath))
                    return true;

                // Matches the drive whose name equals the path root without regard to case, for
                // example "C:\" for "C:\out\a.jpg", and requires more than 1 MiB (1024 * 1024
                // bytes) free.
                var drive = DriveInfo.GetDrives()
                                     .Where(d => String.Equals(d.Name, Path.GetPathRoot(filePath), StringComparison.InvariantCultureIgnoreCase) &&
                                                 d.AvailableFreeSpace > (1024 * 1024))
                                     .FirstOrDefault();
                return (drive != null);
            }
            catch (Exception)
            {
                // Any error while probing drives is treated as enough space, so the save still
                // goes ahead.
                return true;
            }
        }

        /// <summary>
        /// Builds the file name as: source base name + Suffix + optional "_" and snapshot suffix +
        /// optional raw or RGB suffix + extension. For example, "a.nef" with Suffix "_x" and raw
        /// suffix "_r" gives "a_x_r.jpg".
        /// </summary>
        private static string AppendSuffixToFilename(string strFilePath, IFileOutputSettings outputSettings)
        {
            string suffix = Path.GetFileNameWithoutExtension(strFilePath);

            suffix += outputSettings.Suffix;

            if (outputSettings.UseVirtualCopySuffix == true)
                suffix += "_" + outputSettings.SuffixForSnaphot;

            // The raw-or-RGB choice depends on the source file's format as judged by ImageIO, not
            // on the output format.
            if (outputSettings.UseRawOrRgbSuffix == true)
                suffix += SingletonProviderBase<ImageIO, ImageIO>.Instance.IsRawFormat(strFilePath) ? outputSettings.RawSuffix : outputSettings.RgbSuffix;

            suffix += GetExtension(outputSettings);

            return suffix;
        }
        /// <summary>
        /// Maps each output format to its extension and throws for any format outside DNG, JPEG and
        /// TIFF.
        /// </summary>
        private static string GetExtension(IFileOutputSettings outputSettings)
        {
            switch (outputSettings.FormatType)
            {
                case OutputFormatType.Dng: return ".dng";
                case OutputFormatType.Jpeg: return ".jpg";
                case OutputFormatType.Tiff: return ".tif";
                default: throw new Exception("Unknown format");
            };
        }

        /// <summary>
        /// Trims path separators from both sides of a string recognizing specific cases of UNC and drive
        /// </summary>
        /// <param name="path">The string to be trimmed.</param>
        private static void TrimSeps(ref string path)
        {
            // Examples: "\\server\share\" becomes "\\server\share", "C:\" is trimmed to "C:" and
            // then gets its separator back as "C:\", and "\out\" becomes "out".
            bool isUNC = path.StartsWith(@"\\");                                // checks if UNC

            char[] PathSeparators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

            path = path.Trim(PathSeparators);                                      // trims bounding separators

            bool hasDrive = path.EndsWith(":");                                 // checks if has drive parameters

            if (isUNC == true)
                path = @"\\" + path;                                            // preserves UNC

            if (hasDrive == true)
                path = path + @"\";                                             // appends final separator requested by drive
        }
    }
}
