using System.Text;
using LandeZa.OpticsPro.Export.OpenWith.Properties;
using LandeZa.OpticsPro.Export.OpenWith.Service;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Progression;
using Solvanex.Export.Common;

namespace LandeZa.OpticsPro.Export.OpenWith.Plugin
{
    /// <summary>
    /// Texts of the progress window of an export that ends by launching an application: the image
    /// count, then the processing count while images are rendered, then the launch.
    /// </summary>
    public class OpenWithProgressionDescription : DefaultProgressionFormatter
    {
        public override string FormatTitle(IProgression progression)
        {
            return Resources.OpenWith;
        }

        /// <summary>
        /// " - " and the image count, with " (cancelled)" added once cancelled.
        /// </summary>
        public override string FormatSubtitle(IProgression progression)
        {
            var builder = new StringBuilder(" - ");
            long imageCount = this.GetImageCount(progression);
            if (imageCount > 1)
            {
                builder.AppendFormat(Resources.ProcessProgress_NumberOfImages, imageCount);
            }
            else
            {
                builder.Append(Resources.ProcessProgress_OneImage);
            }

            if (this.IsCancelled(progression.Status))
            {
                builder.AppendFormat(" ({0})", Resources.ProcessProgress_Cancelled);
            }

            return builder.ToString();
        }

        /// <summary>
        /// An error names the application that could not be launched; a finished export counts the
        /// images sent; while images are rendered the processed count shows; otherwise the launch.
        /// </summary>
        public override string FormatProgression(IProgression progression)
        {
            var processingProgression = this.GetDecorated<OpenWithProcessingProgression>(progression);
            var originalsProgression = this.GetDecorated<OpenWithProgression>(progression);
            IApplication application = processingProgression != null ? processingProgression.Application : originalsProgression.Application;
            long imageCount = this.GetImageCount(progression);

            if (progression.Status == ProgressionStatus.Error)
            {
                return string.Format(Resources.ProcessProgress_LaunchError, application.DisplayName);
            }

            if (progression.Status == ProgressionStatus.Finished)
            {
                long exportedCount = processingProgression != null ? processingProgression.ProcessedImageCount : imageCount;
                return string.Format(imageCount > 1 ? Resources.ProcessProgress_ImagesExportedPlural : Resources.ProcessProgress_ImagesExported, exportedCount, imageCount);
            }

            if (processingProgression != null && processingProgression.ProcessedImageCount < imageCount)
            {
                return string.Format(imageCount > 1 ? Resources.ProcessProgress_ImagesProcessedPlural : Resources.ProcessProgress_ImagesProcessed, processingProgression.ProcessedImageCount, imageCount);
            }

            return string.Format(Resources.ProcessProgress_Export, application.DisplayName);
        }

        private long GetImageCount(IProgression progression)
        {
            var processingProgression = this.GetDecorated<OpenWithProcessingProgression>(progression);
            return processingProgression != null ? processingProgression.ImageCount : this.GetDecorated<OpenWithProgression>(progression).ImageCount;
        }
    }
}
