/*
 * Produces the texts of the Flickr upload progress window. The title is a fixed resource. The
 * subtitle states how many images are in the upload and marks a cancelled run. The progression
 * line reports how many images finished without errors and the elapsed time. Both computed texts
 * first unwrap the progression into a PhotoUploadProgression through the base class's
 * GetDecorated.
 */
namespace FlickrExport.Plugin
{
    using Solvanex.Export.Common.Upload;
    using LandeZa.OpticsPro.DopCommon.Converters;
    using LandeZa.OpticsPro.Interfaces.Progression;
    using FlickrExport.Properties;
    using System;
    using System.Text;

    internal class FlickrExportProgressionDescription : Solvanex.Export.Common.DefaultProgressionFormatter
    {
        public override string FormatTitle(IProgression progression)
        {
            return Resources.ProcessProgress_Export;
        }

        public override string FormatSubtitle(IProgression progression)
        {
            if (progression == null)
            {
                throw new ArgumentNullException("progression");
            }

            // The builder starts with " - ". For a ProgressionCount of 3 the subtitle is " - "
            // followed by the plural resource formatted with 3. A count of 1 or 0 uses the
            // single-image text instead.
            var subtitleBuilder = new StringBuilder(" - ");
            var photoUploadProgression = GetDecorated<PhotoUploadProgression>(progression);

            if (photoUploadProgression.ProgressionCount > 1)
            {
                subtitleBuilder.AppendFormat(Resources.ProcessProgress_NumberOfImages, photoUploadProgression.ProgressionCount);
            }
            else
            {
                subtitleBuilder.Append(Resources.ProcessProgress_OneImage);
            }

            // A cancelled status appends the localized cancelled word in parentheses after the
            // count text.
            if (IsCancelled(progression.Status))
            {
                subtitleBuilder.AppendFormat(" ({0})", Resources.ProcessProgress_Cancelled);
            }

            return subtitleBuilder.ToString();
        }

        public override string FormatProgression(IProgression progression)
        {
            if (progression == null)
            {
                throw new ArgumentNullException("progression");
            }

            var photoUploadProgression = GetDecorated<PhotoUploadProgression>(progression);
            var progressionCount = photoUploadProgression.FinishedWithoutErrorsCount;
            var elapsedTime = TimeSpanConverter.ToString(photoUploadProgression.ElapsedTime);

            // Only counts above 1 use the plural resource. For example, 5 finished images give the
            // plural text with 5 and the elapsed time, while 0 and 1 both use the singular format.
            if (progressionCount > 1)
            {
                return string.Format(Resources.ProcessProgress_ImagesExportedPlural, progressionCount, elapsedTime);
            }

            return string.Format(Resources.ProcessProgress_ImagesExported, progressionCount, elapsedTime);
        }
    }
}
