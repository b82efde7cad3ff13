/*
 * Produces a DNG file that also embeds a preview and a thumbnail. GenerateTargets registers three
 * engine targets from separate clones of CorrectionSettings: the main image with DNG conversion
 * on, and two subsampled renders with FinalScale 0 and 4 and DNG conversion off. Save fetches all
 * three outputs, gives up if any is missing, and passes the preview and thumbnail through
 * SaveImage as its data argument. The overridden SaveImageInternal then writes all three with the
 * multi-image Save overload.
 */
using LandeZa.OpticsPro.OutputSettings;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DopCor.Base;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using System;
using System.Collections.Generic;

namespace PelveNex.DopCor.OutputSettings
{
    public class ImageSaverDNG : ImageSaver
    {
        /// <summary>
        /// Static field resolved once per type through GetService; it hides the base class's
        /// private field of the same name, which is resolved differently.
        /// </summary>
        static ICorrectionSettingsService correctionSettingsService = ServiceLocatorHelperExtension.ServiceLocator(Extensibility.Services.Helper).GetService<ICorrectionSettingsService>();

        public ImageSaverDNG(string sourceImagepath, IDictionary<string, object> correctionSettings, LandeZa.OpticsPro.OutputSettings.FileOutputSettings outputSettings) : 
            base(sourceImagepath, correctionSettings, outputSettings)
        {
            
        }

        /// <summary>
        /// Targets are added in the fixed order main, preview, thumbnail; Save and
        /// SaveImageInternal depend on indices 0, 1 and 2 matching that order.
        /// </summary>
        internal override IEnumerable<ITarget> GenerateTargets(Agent agent, LandeZa.OpticsPro.OutputSettings.FileOutputSettings fileSettings, IFilter filter)
        {
            // Each target gets its own clone, so the DNG and subsampling keys set for one target
            // do not leak into the others or into CorrectionSettings.
            Dictionary mainSettings = correctionSettingsService.CloneSettings(CorrectionSettings);            
            mainSettings["DNGConversionActive"] = true;
            targets.Add(agent.AddTarget("Process__" + fileSettings.Id + "__Main", TargetMode.TargetOutput, mainSettings, filter));
            Dictionary previewSettings = correctionSettingsService.CloneSettings(CorrectionSettings);
            previewSettings["DNGConversionActive"] = false;
            // Preview and thumbnail differ only in FinalScale, 0 versus 4.
            previewSettings["FinalSubsampleActive"] = true;
            previewSettings["FinalScale"] = 0;
            targets.Add(agent.AddTarget("Process__" + fileSettings.Id + "__Preview", TargetMode.TargetOutput, previewSettings, filter));
            Dictionary thumbnailSettings = correctionSettingsService.CloneSettings(CorrectionSettings);
            thumbnailSettings["DNGConversionActive"] = false;
            thumbnailSettings["FinalSubsampleActive"] = true;
            thumbnailSettings["FinalScale"] = 4;
            targets.Add(agent.AddTarget("Process__" + fileSettings.Id + "__Thumbnail", TargetMode.TargetOutput, thumbnailSettings, filter));
            return targets;
        }

        /// <summary>
        /// Expects GenerateTargets from this class to have run, since it reads three targets by
        /// index.
        /// </summary>
        internal override void Save(IImage sourceImage, ProcessInfo processInfo)
        {
            Exif exif = new Exif((Exif)sourceImage.Exif);

            var target = targets[0];
            var preview = targets[1];
            var thumbnail = targets[2];

            // All three images are requested before any null check, and an early return below
            // leaves the targets undisposed.
            IImage image = target.GetOutputImage(0);
            IImage imagepreview = preview.GetOutputImage(0);
            IImage imagethumbnail = thumbnail.GetOutputImage(0);

            if (image == null)
            {
                DopCorLogExtension.DopCor(Log.Helper).Error("Image for target '{0}' is null", target.Name);
                processInfo.AppendError(new SaveImageException(SaveImageStatusCode.CouldNotRetrieveTarget, target.Name));
                return;
            }
            if (imagepreview == null)
            {
                DopCorLogExtension.DopCor(Log.Helper).Error("Image for target '{0}' is null", preview.Name);
                processInfo.AppendError(new SaveImageException(SaveImageStatusCode.CouldNotRetrieveTarget, preview.Name));
                return;
            }
            if (imagethumbnail == null)
            {
                DopCorLogExtension.DopCor(Log.Helper).Error("Image for target '{0}' is null", thumbnail.Name);
                processInfo.AppendError(new SaveImageException(SaveImageStatusCode.CouldNotRetrieveTarget, thumbnail.Name));
                return;
            }
            // The preview gets the same copied EXIF as the main image; the thumbnail gets none.
            image.Exif = exif;
            imagepreview.Exif = exif;
            try
            {
                // SaveImage fills EXIF only on the main image, so the preview is filled here; with
                // DNG output it receives the same inverted orientation.
                SetOutputExifs(imagepreview);
                // Passes the preview and thumbnail, in that order, as the data that
                // SaveImageInternal unpacks.
                string path = SaveImage(image, new[] { imagepreview, imagethumbnail });
                DopCorLogExtension.DopCor(Log.Helper).Info("Image saved for settings {0}: '{1}'", OutputSettings.OutputName, ImageSaver.GetOutputFilePath(this.SourceImagePath, this.OutputSettings));
                processInfo.AppendSavedImage(OutputSettings, path);
            }
            catch (Exception e)
            {
                processInfo.AppendError(e);
            }
            // Runs after both success and a recorded failure.
            target.Dispose();
            preview.Dispose();
            thumbnail.Dispose();
        }
        /// <summary>
        /// Expects data to be the IImage array built in Save, with the preview at index 0 and the
        /// thumbnail at index 1.
        /// </summary>
        internal override void  SaveImageInternal(IImage mainImage, string outputPath, FileFormat outputFormat, SaveImageOptions options, object data)
        {
            IImage[] images = (IImage[])data;
            mainImage.Save(images[0], images[1], outputPath, outputFormat, options);
        }
    }

}
